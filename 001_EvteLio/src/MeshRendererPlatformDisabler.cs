/*
 * When the platform check passes at Awake, hides this object's mesh and also disables its
 * BoxCollider if it has one, so the object can no longer be hit either.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]

public class MeshRendererPlatformDisabler : PlatformDisabler
{
    protected override void DisableOnAwake()
    {        
        GetComponent<MeshRenderer>().enabled = false;

        BoxCollider theBoxCollider = GetComponent<BoxCollider>();

        if (theBoxCollider != null)
        {
            theBoxCollider.enabled = false;
        }
    }
}
