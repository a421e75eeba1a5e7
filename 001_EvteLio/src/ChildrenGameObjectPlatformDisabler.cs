/*
 * When the platform check in Awake passes, deactivates each direct child, while this object itself
 * stays active.
 */
using UnityEngine;
public class ChildrenGameObjectPlatformDisabler : PlatformDisabler
{
    protected override void DisableOnAwake()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }     
    }
}
