/*
 * Deactivates its own GameObject at Awake when the platform check passes.
 */
using UnityEngine;
public class GameObjectPlatformDisabler : PlatformDisabler
{
    protected override void DisableOnAwake()
    {
        gameObject.SetActive(false);       
    }
}
