/*
 * Lets a menu button register where focus should go when the back control is used. On a press it
 * can clear the GoBack stack of Conection entries, push a new entry for its own GameObject, or do
 * both. GoBack later pops these entries. Nothing happens on PSP2.
 */
using System;
using System.Linq;
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

/// <summary>
/// One stack entry: the object to focus on back, and whether the ordinary back action runs as well.
/// </summary>
[Serializable]
public struct Conection
{
    public GameObject focus;
    public bool pressBack;
    public Conection(GameObject focusN, bool pressBackN)
    {
        focus = focusN;
        pressBack = pressBackN;
    }
}
public class FocusToMeOnBack : MonoBehaviour 
{
    public GoBack PsCircle;
    public bool pressBackWhenBackToMe;
    public bool ClearOnly;
    public bool ClearAlso;

	public void PressedMenuButton()
	{
	    // FocusOnBack is created in GoBack.Start, so this needs that Start to have run first.
	    if (Application.platform != RuntimePlatform.PSP2)
	    {
            // ClearOnly empties the stack and stops there. ClearAlso empties it and then pushes
            // this button, so it becomes the only entry.
            if (ClearOnly || ClearAlso)
            {
                PsCircle.FocusOnBack.Clear();
                Debug.Log("FocusOnBack.Clear");
                Debug.Log("FocusOnBack.Count = " + PsCircle.FocusOnBack.Count);
                if (ClearOnly)
                    return;
            }


            var conection = new Conection(gameObject, pressBackWhenBackToMe);
            Debug.Log("Add conection to " + gameObject + ", pressBackWhenBackToMe = " + pressBackWhenBackToMe);
            PsCircle.FocusOnBack.Push(conection);

            Debug.Log("FocusOnBack.Count = " + PsCircle.FocusOnBack.Count);
	    }
	}
}
