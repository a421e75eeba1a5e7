/*
 * Back action that passes each currently active screen in HideScreens to the manual's
 * SwitchSubScreen; inactive screens are skipped.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class BackMenuManual : BackMenu {
	
	public GUIScreen[] HideScreens;
	public ManualScreen Manual;

	#region implemented abstract members of BackMenu

	public override void GoToBackMenu ()
	{
		foreach(GUIScreen GUIS in HideScreens)
			if(GUIS.gameObject.activeSelf) Manual.SwitchSubScreen(GUIS);
	}

	#endregion
}
