/*
 * Shows the chosen multiplayer campaign mode as localized label text, read from the linked
 * campaign screen on each Show, and goes back to the previous screen state when the back button is
 * pressed.
 */
using Game.Model;
using System;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class MPCampaignScreen : GUIScreen
	{
		[SerializeField]
		private UILabel	gameModeLabel;

		[SerializeField]
		private CampaignScreen	campaignScreen;

		private void Start()
		{
		}

		public override void Show()
		{
			base.Show();
			// Any other mode leaves the label text as it was.
			switch (campaignScreen.MPModeType)
			{
				case CampaignScreen.MPMode.Hotseat:
					gameModeLabel.text = Localizer.GetText("MENU_HINT_CAMPAIGN_MPCAMPAIGN_HOTSEAT");
					break;
				case CampaignScreen.MPMode.Friend:
					gameModeLabel.text = Localizer.GetText("MENU_HINT_CAMPAIGN_MPCAMPAIGN_HOTSEAT");
					break;
				case CampaignScreen.MPMode.Random:
					gameModeLabel.text = Localizer.GetText("MENU_HINT_CAMPAIGN_MPCAMPAIGN_VSRANDOM");
					break;
			}
		}

		private void OnButtonClicked(MonoBehaviour sender)
		{
			if (sender.name == "BackButton")
			{
				GUIScreenManager.Instance.GotoPreviousState();
			}
		}
	}
}
