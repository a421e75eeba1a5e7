/*
 * States of a GUI transition: ready, processing before or after it, or invalid.
 */
using UnityEngine;

public enum GUIStatesObsolete
{
	Ready,
	ProcessingBeforeTransition,
	ProcessingAfterTransition,
	Invalid
}
