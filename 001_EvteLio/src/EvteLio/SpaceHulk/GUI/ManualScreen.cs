/*
 * Runs the manual menu with four sub-screens. Each sub-button marks itself selected, shows its
 * sub-screen in place of the previous one and clears trueBack, which hides the left panel. Back
 * with trueBack set leaves through the screen manager. Otherwise it calls the button's BackMenu
 * component and sets trueBack again.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI {
    public class ManualScreen : GUIScreen
	{
		[SerializeField]
		private GUIScreen mainMenuScreen;

		[SerializeField]
		private GUIScreen storyScreen;

		[SerializeField]
		private GUIScreen rulesScreen;

		[SerializeField]
		private GUIScreen unitsScreen;

		[SerializeField]
		private GUIScreen weaponsScreen;

		/// <summary>
		/// True while no sub-screen has been opened from this screen. It picks what Back does and
		/// whether the left panel is visible.
		/// </summary>
		bool trueBack = true;
        GameObject leftManualPanel;
		private GUIScreen currentScreen;
		private MenuButton currentSelectedButton;

        void Start()
        {
            // If no child is named "LeftPanel", reading gameObject throws.
            leftManualPanel = transform.FindChild("LeftPanel").gameObject;
        }

		private void SwitchSelectedButton(MenuButton newButton)
		{
			if (currentSelectedButton != null) 
			{
				currentSelectedButton.State = MenuButton.ButtonState.Active;
			}
			currentSelectedButton = newButton;
			currentSelectedButton.State = MenuButton.ButtonState.Selected;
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
			if (currentSelectedButton)
			{
				currentSelectedButton.State = MenuButton.ButtonState.Active;
			}
		}

		private void OnButtonClicked(MonoBehaviour sender)
		{
			if (sender.name == "BackButton")
			{
                if (trueBack)
                {
                    GUIScreenManager.Instance.GotoPreviousState();
                }
                else
                {
                    // The BackButton object must carry a BackMenu component, or back is null and
                    // the call throws.
                    BackMenu back = sender.GetComponent<BackMenu>();
                    back.GoToBackMenu();
					trueBack=true;
                }
			}
			else if (sender.name == "RulesButton")
			{
				SwitchSelectedButton(sender as MenuButton);
				SwitchSubScreen(rulesScreen);
				trueBack = false;
			}
			else if (sender.name == "StoryButton")
			{
				SwitchSelectedButton(sender as MenuButton);
				SwitchSubScreen(storyScreen);

                // Passes the click on to the story screen's own OnButtonClicked handler after that
                // screen has been shown.
                storyScreen.SendMessage("OnButtonClicked",sender);
				trueBack = false;
			}
            else if (sender.name == "WeaponsButton")
            {
                SwitchSelectedButton(sender as MenuButton);
                SwitchSubScreen(weaponsScreen);
				trueBack = false;
            }
			else if (sender.name == "UnitsButton")
			{
				SwitchSelectedButton(sender as MenuButton);
				SwitchSubScreen(unitsScreen);
				trueBack = false;
			}
            // Runs after every click, unrecognised names included, so the left panel follows
            // trueBack.
            leftManualPanel.SetActive(trueBack);
		}
	}
}
