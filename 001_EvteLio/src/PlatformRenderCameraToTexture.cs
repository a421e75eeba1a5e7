/*
 * At Awake, when the platform check passes, sends the assigned Camera's output into TargetTexture
 * instead of the screen.
 */
using UnityEngine;


public class PlatformRenderCameraToTexture : PlatformDependent
{    
    public Camera Camera;
    public RenderTexture TargetTexture;

    protected override void Awake()
    {        
        if(MustRun())
        {
            Camera.targetTexture = TargetTexture;
        }        
    }
}
