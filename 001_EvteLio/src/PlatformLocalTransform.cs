/*
 * At Awake, moves this object to LocalTransform in local space when MustRun passes, or when PSM is
 * among platformsToRunOn and the device is not a TV.
 */
using UnityEngine;

public class PlatformLocalTransform : PlatformDependent
{
    public bool OnlyOnFourThreeAspectRatio;
    public Vector3 LocalTransform = Vector3.one;
    
    protected override void Awake()
    {
        bool androidAsDesktop = ShouldApplyIntoAndroidTablet();
        if (MustRun() || androidAsDesktop)
        {
            if (OnlyOnFourThreeAspectRatio)
            {
                // Example: 4:3 gives an aspect of 1.33, so the object is moved; 16:9 gives 1.78,
                // so it is left alone.
                if (Camera.main.aspect > 1.5f) return;
            }
            ApplyLocalTransform();
        }
    }

    private void ApplyLocalTransform()
    {
        transform.localPosition = LocalTransform;
    }

    private bool ShouldApplyIntoAndroidTablet()
    {          
        if (DetectTV.IsTV)
            return false;

        foreach(RuntimePlatform t in platformsToRunOn)
            if (t == RuntimePlatform.PSM) return true;        

        return false;
    }    
}
