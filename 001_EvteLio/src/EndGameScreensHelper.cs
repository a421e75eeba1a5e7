/*
 * On enable, picks the button that starts selected: MainMenu when Next is hidden, Retry when
 * Next's menu button is in the Inactive state, and Next otherwise.
 */
using UnityEngine;

public class EndGameScreensHelper : MonoBehaviour {
	
	public UIButtonKeys MainMenu;
	public UIButtonKeys Next;
	public UIButtonKeys Retry;
	
	void OnEnable()
	{
	    if(!Next.gameObject.activeInHierarchy)
	    {
            MainMenu.startsSelected = true;
	    }
	    else if (Next.GetComponent<EvteLio.SpaceHulk.GUI.MenuButton>().State == 
	             EvteLio.SpaceHulk.GUI.MenuButton.ButtonState.Inactive) 
        {
            Retry.startsSelected = true;
        }
        else
            Next.startsSelected = true;
	}
	
}
