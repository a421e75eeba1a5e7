/*
 * When the platform check in Awake passes and Disable_For_Europe is ticked, deactivates each
 * direct child, while this object itself stays active.
 */
using UnityEngine;

public class ChildrenGameObjectPlatformDisablerByRegion : PlatformDisabler
{
    public bool Disable_For_Europe;
    public bool Disable_For_Japan;
    public bool Disable_For_America;
    
    protected override void DisableOnAwake()
    {
        bool DisableForThisRegion = false;
        if (Disable_For_Europe)
        {
            DisableForThisRegion = true;
        }
        
        if (DisableForThisRegion)
        {
            // The indices stay valid through the loop because SetActive neither removes nor
            // reparents children.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
