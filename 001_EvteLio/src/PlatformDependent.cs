using System;
using UnityEngine;

/// <summary>
/// Base for components that act only on the platforms listed in platformsToRunOn.
/// </summary>
public abstract class PlatformDependent : MonoBehaviour
{
    public RuntimePlatform[] platformsToRunOn = new RuntimePlatform[0];

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// True when the game runs on one of the listed platforms.
    /// </summary>
    protected bool MustRun()
    {
        return Array.IndexOf(platformsToRunOn, Application.platform) >= 0;
    }
}
