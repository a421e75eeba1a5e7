/*
 * Deactivates this GameObject at Awake when Disable_For_Europe is ticked; unlike the
 * PlatformDisabler family, it runs on every platform.
 */
using UnityEngine;
public class RegionDisabler : MonoBehaviour
{
    public bool Disable_For_Europe;
    public bool Disable_For_Japan;
    public bool Disable_For_America;

    private void Awake()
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
