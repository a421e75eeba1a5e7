/*
 * Bloom HDR setting: Auto, forced on, or forced off.
 */
using UnityEngine;


public enum HDRBloomMode
{
	Auto = 0,
	On = 1,
	Off = 2,
}
