/*
 * Drives a tabbed profile screen. Each click reaches OnButtonClicked with its sender, and the
 * sender's GameObject name picks a button and panel pair. The previous button is set back to
 * Active and the previous panel is hidden before the new ones are selected and shown. The
 * BackButton name instead asks the screen manager for the previous state.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class ProfileScreen: GUIScreen
	{
		[SerializeField] GameObject accountPanel = null;
		[SerializeField] GameObject statisticsPanel = null;
		[SerializeField] GameObject achievementsPanel = null;
		[SerializeField] GameObject friendsMgrPanel = null;
		[SerializeField] GameObject recordingsPanel = null;
		
		[SerializeField] MenuButton accountButton = null;
		[SerializeField] MenuButton statisticsButton = null;
		[SerializeField] MenuButton achevementsButton = null;
		[SerializeField] MenuButton friendsMgrButton = null;
		[SerializeField] MenuButton recordingsButton = null;

		GameObject currentPanel = null;
		MenuButton currentSelectedButton = null;
		
		/// <summary>
		/// On the first call there is no previous button, so only the new one is marked Selected.
		/// Selected disables the button's collider, so it can't be clicked again until another tab
		/// is chosen.
		/// </summary>
		void SwitchSelectedButton(MenuButton newButton)
		{
			if(currentSelectedButton != null)
				currentSelectedButton.State = MenuButton.ButtonState.Active;
			currentSelectedButton = newButton;
			currentSelectedButton.State = MenuButton.ButtonState.Selected;
		}
		
		void SwitchSelectedPanel(GameObject newPanel)
		{
			if(currentPanel != null)
				currentPanel.SetActive(false);
			currentPanel = newPanel;
			currentPanel.SetActive(true);
		}
		
		/// <summary>
		/// Matching is on sender.name, so a renamed GameObject no longer reaches its tab, and an
		/// unknown name does nothing.
		/// </summary>
		void OnButtonClicked(MonoBehaviour sender)
		{
			if(sender.name == "BackButton")
				GUIScreenManager.Instance.GotoPreviousState();
			else if(sender.name == "AccountButton")
			{
				SwitchSelectedButton(accountButton);
				SwitchSelectedPanel(accountPanel);
			}	
			else if(sender.name == "StatisticsButton")
			{
				SwitchSelectedButton(statisticsButton);
				SwitchSelectedPanel(statisticsPanel);
			}
			else if(sender.name == "AchievementsButton")
			{
				SwitchSelectedButton(achevementsButton);
				SwitchSelectedPanel(achievementsPanel);
			}
			else if(sender.name == "FriendsMgrButton")
			{
				SwitchSelectedButton(friendsMgrButton);
				SwitchSelectedPanel(friendsMgrPanel);
			}
			else if(sender.name == "RecordingsButton")
			{
				SwitchSelectedButton(recordingsButton);
				SwitchSelectedPanel(recordingsPanel);
			}
		}
	}
}
