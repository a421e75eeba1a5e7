/*
 * Selects whether bloom is combined with the image by screen or add blending.
 */
using UnityEngine;


public enum BloomScreenBlendMode
{
	Screen = 0,
	Add = 1,
}
