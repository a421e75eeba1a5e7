/*
 * At Awake, if the platform check passes, enables every collider listed in CollidersToActivate;
 * otherwise the listed colliders keep their current state.
 */
using UnityEngine;

public class ColliderPlatformEnabler : PlatformDependent
{
    public Collider[] CollidersToActivate;

    protected override void Awake()
    {        
        if(MustRun())
        {
            foreach (Collider Collider in CollidersToActivate)
            {
                Collider.enabled = true;
            }
        }
    }
}
