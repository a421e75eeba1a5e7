/*
 * Turns on every object in ObjectsToActivate when this object receives OnClick.
 */
using UnityEngine;

public class ActivateOnClick : MonoBehaviour
{
    public GameObject[] ObjectsToActivate;

    void OnClick()
    {
        foreach (GameObject obj in ObjectsToActivate)
        {
            obj.SetActive(true);
        }
    }
}
