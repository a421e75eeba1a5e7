/*
 * Acts as a menu hub that routes clicks by the sender's GameObject name. Every click first hides
 * the achievements and statistics panels. Back returns to the manager's previous state, and each
 * sub-screen button creates a new manager state, hides this screen and shows its target.
 * Achievements opens the platform achievements UI, while Statistics shows a panel inside this
 * screen and marks its button selected.
 */
using EvteLio.SpaceHulk.GUI;
using UnityEngine;
using UnityEngine.SocialPlatforms;


namespace EvteLio.SpaceHulk.GUI
{
	public class LibrariumScreen : GUIScreen
	{
		
		[SerializeField]
		private GUIScreen mainMenuScreen;
		
		[SerializeField]
		private GUIScreen shopScreen;
		
		[SerializeField]
		private GUIScreen missionsScreen;

		[SerializeField]
		private GUIScreen unitConfiguratorScreen;

		[SerializeField]
		private GUIScreen bannerConfiguratorScreen;

		[SerializeField]
		private GUIScreen manualScreen;

		[SerializeField]
		private GameObject statisticsScreen; 

		[SerializeField]
		private GameObject achievementsScreen;
		
		/// <summary>
		/// Remember the active panel, sub-screen and button, so the next switch can hide or
		/// deselect the old one before taking the new one.
		/// </summary>
		private GameObject currentPanel;
		private GUIScreen currentScreen;
		private MenuButton currentSelectedButton;


		protected override void OnAwake()
		{
			statisticsScreen.SetActive(false);

		}

		/// <summary>
		/// The new button must not be null. A sender that is not a MenuButton arrives here as null
		/// and makes the State assignment throw.
		/// </summary>
		private void SwitchSelectedButton(MenuButton newButton)
		{
			if (currentSelectedButton != null) 
			{
				currentSelectedButton.State = MenuButton.ButtonState.Active;
			}
			currentSelectedButton = newButton;
			currentSelectedButton.State = MenuButton.ButtonState.Selected;
		}

		private void SwitchSelectedPanel(GameObject newPanel)
		{
			if (currentPanel != null)
			{
				currentPanel.SetActive(false);
			}

			currentPanel = newPanel;
			currentPanel.SetActive(true);
		}

		public void SwitchSubScreen(GUIScreen newScreen)
		{
			if (currentScreen != null)
			{
				currentScreen.Hide();
			}
			currentScreen = newScreen;
			currentScreen.Show();
		}

		protected override void OnShowHandler()
		{
		}
		
		protected override void OnHideHandler()
		{
			// Uses Unity's object truth test, which is false both for null and for a destroyed
			// button.
			if (currentSelectedButton)
			{
				currentSelectedButton.State = MenuButton.ButtonState.Active;
			}
		}

		private void OnButtonClicked(MonoBehaviour sender)
		{
			// Because these two run on every click, the statistics panel is hidden first and then
			// shown again by SwitchSelectedPanel when Statistics is clicked.
			achievementsScreen.SetActive(false);
			statisticsScreen.SetActive(false);
			if (sender.name == "BackButton")
			{
				GUIScreenManager.Instance.GotoPreviousState();
			}

			else if (sender.name == "ShopButton")
			{
				// The same create-state, hide, show order repeats for the shop, missions, unit,
				// banner and manual buttons.
				GUIScreenManager.Instance.CreateNewState();
				Hide();
				shopScreen.Show();
			}

			else if (sender.name == "MissionsButton")
			{
				GUIScreenManager.Instance.CreateNewState();
				Hide();
				missionsScreen.Show();
			}
			else if (sender.name == "UnitConfiguratorButton")
			{
				GUIScreenManager.Instance.CreateNewState();
				Hide();
				unitConfiguratorScreen.Show();
			}
			else if (sender.name == "BannerConfiguratorButton")
			{
				GUIScreenManager.Instance.CreateNewState();
				Hide();
				bannerConfiguratorScreen.Show();
			}
			else if (sender.name == "ManualButton")
			{
				GUIScreenManager.Instance.CreateNewState();
				Hide();
				manualScreen.Show();
			}
			else if (sender.name == "AchievementsButton")
			{
				Social.ShowAchievementsUI();
			}
			else if (sender.name == "StatisticsButton")
			{
				SwitchSelectedButton(sender as MenuButton);
				SwitchSelectedPanel(statisticsScreen);
			}
		}

		protected override void OnTransitionInFinishHandler()
		{
			// Puts the scale back to one once the transition in has finished.
			transform.localScale = Vector3.one;
		}
	}
}
