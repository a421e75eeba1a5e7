/*
 * Callback that carries a status message and a float progress value.
 */
using UnityEngine;

public delegate void ProgressUpdateDelegate(string msg, float progress);
