using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem.GameActions;
using UnityEngine;

/// <summary>
/// A click on the button named rerollBtn requests a command point retry; every click then hides the
/// panel.
/// </summary>
public class RerollPanel : MonoBehaviour {

	public UILabel cpLabel;

	private void onButtonClicked(Button sender) {
		if (sender.name == "rerollBtn")
		{
			ActionManager.Instance.PerformAction(new RetryCPAction());
		}
		NGUITools.SetActive(this.gameObject, false);
	}
}
