/*
 * At Awake, sets this object's local scale to m_scale when MustRun passes, or when PSM is listed
 * in platformsToRunOn on a device that is not a TV. With OnlyOnFourThreeAspectRatio set, only
 * aspect ratios up to 1.5 are scaled, so 4:3 (1.33) is scaled and 16:9 (1.78) is not.
 */
using UnityEngine;

public class PlatformScaler : PlatformDependent
{
    public bool OnlyOnFourThreeAspectRatio;
    public Vector3 m_scale = Vector3.one;

    protected override void Awake()
    {        
        bool androidAsDesktop = ShouldApplyIntoAndroidTablet();

        if (MustRun() || androidAsDesktop)
        {
            if (OnlyOnFourThreeAspectRatio && Camera.main.aspect > 1.5f) return;            

            ApplyScale();         
        }
    }

    private void ApplyScale()
    {               
        transform.localScale = m_scale;
    }
    private bool ShouldApplyIntoAndroidTablet()
    {
        if (DetectTV.IsTV)
            return false;

        foreach (RuntimePlatform t in platformsToRunOn)
            if (t == RuntimePlatform.PSM) return true;

        return false;
    }
}
