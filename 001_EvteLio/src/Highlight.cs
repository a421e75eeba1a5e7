/*
 * On a hover event, shows Selector and moves it to this object's local position plus Adjust. This
 * is skipped on PSP2.
 */
using UnityEngine;

public class Highlight : MonoBehaviour
{

    public GameObject Selector;
    public Vector3 Adjust;

    void OnHover(bool isOver)
    {
        if (Application.platform != RuntimePlatform.PSP2)
        {
            Selector.SetActive(true);
            Selector.transform.localPosition = transform.localPosition + Adjust;
        }
    }
}
