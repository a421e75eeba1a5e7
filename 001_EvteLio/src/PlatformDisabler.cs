/*
 * Base class for the disablers: its Awake runs the base setup first, then calls the DisableOnAwake
 * hook only when MustRun returns true.
 */
using UnityEngine;

public abstract class PlatformDisabler : PlatformDependent 
{
    virtual protected void DisableOnAwake() { }    
    
    protected override void Awake()
    {
        base.Awake();
        if(MustRun())
        {
            DisableOnAwake();
        }
    }
}
