/*
 * Back action that calls Hide on every screen in HideGUIScree, in array order.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class BackMenuHideGUIScreen : BackMenu {
	
	public GUIScreen[] HideGUIScree; 

	#region implemented abstract members of BackMenu

	public override void GoToBackMenu ()
	{
		foreach(GUIScreen GUIS in HideGUIScree)
		{
			GUIS.Hide();
		}
	}

	#endregion
}
