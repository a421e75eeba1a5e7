/*
 * Each time it is enabled, rewires keypad navigation for the Reset button: up goes to this
 * object's UIButtonKeys, and right goes to Next on page 1 or to Prev on any other page.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class ResetButtonHelperLinks : MonoBehaviour
{
    public int Page;

    public UIButtonKeys Reset = null;
    public UIButtonKeys Next = null;
    public UIButtonKeys Prev = null;


    void OnEnable()
    {
        Reset.selectOnUp = this.gameObject.GetComponent<UIButtonKeys>();

        if (Page == 1)
        {
            Reset.selectOnRight = Next;
        }
        else
        {
            Reset.selectOnRight = Prev;
        }
    }
}
