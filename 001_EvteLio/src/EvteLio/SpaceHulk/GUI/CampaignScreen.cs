/*
 * Hub of the campaign menu. Its left-panel buttons switch between sub-screens, and it starts a
 * single-player mission by handing off to the BriefingScreen. SwitchSubScreen keeps one visible
 * sub-screen in currentScreen, and SwitchSelectedButton keeps one highlighted button. Load reads
 * save slots through a SaveGameController coroutine, with startLoad and endLoad as callbacks that
 * hide the panel and then restore it and show loadMissionScreen. Continue either starts the
 * autosave's next mission or resumes the saved game.
 */
using Game.Model;
using System.Collections.Generic;
using UnityEngine;
using EvteLio.Helpers;
using GarroTix;
using GarroTix.Core;
using EvteLio.SpaceHulk.GUI;

namespace EvteLio.SpaceHulk.GUI
{
    public class CampaignScreen : GUIScreen
    {
        /// <summary>
        /// IsNetworkMode counts only Friend and Random as network play; Hotseat and None are local.
        /// </summary>
        public enum MPMode
        {
            None,
            Random,
            Friend,
            Hotseat,
        }

        [SerializeField]
        private GUIScreen mainMenuScreen = null;

        [SerializeField]
        private GUIScreen continueScreen = null;

        [SerializeField]
        private GUIScreen selectCampaignScreen = null;

        [SerializeField]
        private GUIScreen selectMissionScreen = null;

        [SerializeField]
        private GUIScreen loadMissionScreen = null;

        [SerializeField]
        private BriefingScreen briefingScreen = null;

        private GUIScreen currentScreen = null;

        private MenuButton currentSelectedButton;

        private MPMode mpModeType = MPMode.None;

        private List<SaveSlot> loadGames;

        /// <summary>
        /// Optional. It is found by name in OnAwake and may stay null, so every use checks it.
        /// </summary>
        private UIPanel hintText;

        protected override void OnAwake()
        {
            this.DeactivateButton("ContinueButton");

            // GameObject.Find searches the whole scene for an active object with this name.
            GameObject hintTextGo = GameObject.Find("HintText");
            if (hintTextGo != null)
            {
                hintText = hintTextGo.GetComponent<UIPanel>();
            }
        }

        private void DeactivateButton(string name)
        {
            // Buttons are looked up by name under LeftPanel; a missing button is ignored.
            Transform button = this.transform.FindChild("LeftPanel/" + name);
            if (button)
            {
                button.gameObject.GetComponent<MenuButton>().State = MenuButton.ButtonState.Inactive;
            }
        }

        private void SwitchSelectedButton(MenuButton newButton)
        {
            // The previously selected button goes back to Active before the new one is marked
            // Selected.
            if (currentSelectedButton != null)
            {
                currentSelectedButton.State = MenuButton.ButtonState.Active;
            }
            currentSelectedButton = newButton;
            currentSelectedButton.State = MenuButton.ButtonState.Selected;
        }

        private void StartGame(GameDifficulty difficulty, string levelName)
        {
            // GameStartData is filled before the briefing runs, because DoRunBriefing reads
            // LevelName and InitSHModel reads the difficulty.
            GameStartData.SetSingleMode();
            GameStartData.LevelName = levelName;
            GameStartData.GameDifficulty = difficulty;
            GUIScreenManager.Instance.CreateNewState();
            this.Hide();
            this.selectCampaignScreen.Hide();
            this.selectMissionScreen.Hide();
            this.loadMissionScreen.Hide();
            NetworkNotification.Show(Localizer.GetText("MENU_TEXT_CAMPAIGN_MISSION_LOADINGMISSIONBRIEFING"), false);
            this.briefingScreen.Show();
            this.briefingScreen.RunBriefing();
            // RunBriefing runs the briefing synchronously up to its first Pause, so the
            // notification covers loading the XML and the steps before that pause.
            NetworkNotification.HideCurrent();
        }

        private void startLoad()
        {
            // Hides the panel, arrow and hint while the save slots are read.
            this.transform.FindChild ("LeftPanel").gameObject.SetActive (false);
            this.transform.FindChild ("ArrowButton").gameObject.SetActive (false);
            if (this.hintText != null) 
            {
                this.hintText.enabled = false;
            }
        }

        private void endLoad()
        {
            this.transform.FindChild ("LeftPanel").gameObject.SetActive (true);
            this.transform.FindChild ("ArrowButton").gameObject.SetActive (true);
            if (this.hintText != null)
            {
                this.hintText.enabled = true;
            }
            // Once loading ends, the load screen becomes the visible sub-screen.
            this.SwitchSubScreen (this.loadMissionScreen);
        }

        public bool IsNetworkMode
        {
            get { return this.mpModeType == MPMode.Friend || this.mpModeType == MPMode.Random; }
        }

        public MPMode MPModeType
        {
            get { return this.mpModeType; }
            set { this.mpModeType = value; }
        }

        public void SwitchSubScreen(GUIScreen newScreen)
        {
            // The old sub-screen is hidden first; passing the current screen again hides and then
            // re-shows it.
            if (this.currentScreen != null)
            {
                this.currentScreen.Hide();
            }
            this.currentScreen = newScreen;
            this.currentScreen.Show();
        }

        public void ShowMissionSelection()
        {
            MenuButton tmpMenuButton = this.transform.FindChild("LeftPanel/SelectMissionButton").gameObject.GetComponent<MenuButton>();
            if (tmpMenuButton == null) { return; }
            this.SwitchSelectedButton(tmpMenuButton);
            this.SwitchSubScreen(this.selectCampaignScreen);
        }

        protected override void OnShowHandler()
        {
        }

        protected override void OnHideHandler()
        {
            // The highlight is cleared, but the reference is kept, so the next
            // SwitchSelectedButton sets it to Active again.
            if (currentSelectedButton)
            {
                currentSelectedButton.State = MenuButton.ButtonState.Active;
            }
        }

        public void GoToSelectMission()
        {
         
        }

        public void OnButtonClicked(MonoBehaviour sender)
        {
            if (sender.name == "CampaignButton")
            {
                this.GoToSelectMission();
            }
            else if (sender.name == "BackButton")
            {
                GUIScreenManager.Instance.GotoPreviousState();
                
                // After going back from the load screen, the highlight returns to the
                // mission-select button.
                if (currentScreen == loadMissionScreen)
                {
                    MenuButton tmpMenuButton = this.transform.FindChild("LeftPanel/SelectMissionButton").gameObject.GetComponent<MenuButton>();
                    this.SwitchSelectedButton(tmpMenuButton);
                }
            }
            else if (sender.name == "LoadButton")
            {
                GUIScreenManager.Instance.RemoveGUIScreensOverArrayPosition(2);           
                
                this.selectCampaignScreen.Hide();
                this.selectMissionScreen.Hide();
                this.SwitchSelectedButton(sender as MenuButton);
                // ReadSlotsInfo is given startLoad and endLoad to call around its read.
                this.StartCoroutine(SaveGameController.Instance.ReadSlotsInfo(this.startLoad, this.endLoad));
            }
            else if (sender.name == "ContinueButton")
            {
                var lastgame = SaveGameController.Instance.GetAutoSave();
                // A finished mission in the autosave starts its next mission through the briefing
                // with the saved difficulty; otherwise the saved game is resumed.
                if (lastgame.NextMission)
                {
                    this.StartGame(lastgame.GameDifficulty, lastgame.MissionKey);
                }
                else
                {
                    SaveGameController.Instance.ContinueGame();
                }
            }
            else if (sender.name == "SelectMissionButton")
            {
				SwitchSelectedButton(sender as MenuButton);
                this.SwitchSubScreen(this.selectCampaignScreen);
            }             
        }
    }
}
