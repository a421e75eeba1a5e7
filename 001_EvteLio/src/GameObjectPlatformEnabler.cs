/*
 * At Awake, if the platform check passes, activates each GameObject in GameObjectsToActivate, so
 * those objects can start inactive in the scene.
 */
using UnityEngine;

public class GameObjectPlatformEnabler : PlatformDependent
{
    public GameObject[] GameObjectsToActivate;

    protected override void Awake()
    {        
        if(MustRun())
        {
            foreach (GameObject gameObject in GameObjectsToActivate)
            {
                gameObject.SetActive(true);
            }            
        }
    }
}
