/*
 * At Awake, when the platform check passes and Disable_For_Europe is ticked, deactivates this
 * GameObject; with the flag clear it stays active.
 */
using UnityEngine;

public class GameObjectPlatformDisablerByRegion : PlatformDisabler
{
    public bool Disable_For_Japan;
    public bool Disable_For_America;
    public bool Disable_For_Europe;

    protected override void DisableOnAwake()
    {
        bool DisableForThisRegion = false;
        if (Disable_For_Europe)
        {
            DisableForThisRegion = true;
        }
        
        if (DisableForThisRegion)
        {
            gameObject.SetActive(false);
        }       
    }
}
