/*
 * On click, forwards the click to the linked Checkbox on every platform except PSM.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class PressCheckBox : MonoBehaviour
{
    public Checkbox
       Checkbox;

    private void OnClick()
    {
        if (Application.platform != RuntimePlatform.PSM)
        {
            Checkbox.DoClick();
        }
    }
}
