/*
 * Once, at Start, replaces the size of this object's BoxCollider with NewSize when
 * Disable_For_Europe is ticked; when it is not ticked, the collider keeps its authored size.
 */
using UnityEngine;
public class BoxColliderPlatformScalerByRegion : PlatformDependent
{
    public bool Disable_For_Europe;
    public bool Disable_For_Japan;
    public bool Disable_For_America;
    
    /// <summary>
    /// Replacement size, in the collider's local space, applied at Start.
    /// </summary>
    public Vector3 NewSize;

    void Start()
    {
        bool DisableForThisRegion = false;
        if (Disable_For_Europe)
        {                        
            DisableForThisRegion = true;                
        }        

        if (DisableForThisRegion)
        {
            BoxCollider theBoxCollider = gameObject.GetComponent<Collider>() as BoxCollider;
            theBoxCollider.size = NewSize;
        }
    }
}
