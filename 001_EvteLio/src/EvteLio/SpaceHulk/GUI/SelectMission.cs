/*
 * Lists one campaign's missions as buttons, shows the details of the hovered mission, lets the
 * player pick a difficulty, and opens the briefing for a clicked mission. SetCampaign is the entry
 * point: it sets the title and difficulty panel, places the list, rebuilds the buttons through
 * UpdateList, then shows the first listed mission. Each built button sends its release and hover
 * events by function name to OnButtonClicked and OnButtonHover on this object, passing its mission
 * key. currentSelectedMission holds the mission on display and is the one StartGame launches,
 * while isStarting blocks hover and click until a start finishes.
 */
using Game.Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using EvteLio.Helpers;

namespace EvteLio.SpaceHulk.GUI
{
    public class SelectMission : GUIScreen
    {
        [SerializeField]
        CampaignScreen campaignScreen;
        /// <summary>
        /// Hidden together with campaignScreen when a mission starts.
        /// </summary>
        [SerializeField]
        GUIScreen mpCampaignScreen;

        [SerializeField]
        UILabel campaignName;
        [SerializeField]
        UILabel missionName;
        [SerializeField]
        UILabel missionDescription;
        [SerializeField]
        UITexture missionImage;
        [SerializeField]
        List<Texture> missionImages;
        [SerializeField]
        BriefingScreen briefingScreen;
        [SerializeField]
        GameObject middlePanel;

        [SerializeField]
        GameObject difficultyPanel;
        [SerializeField]
        SwitchBar difficultySwitcher;
        [SerializeField]
        UILabel difficultyDescription;

        [SerializeField]
        UIGrid missionListPanel;      
        [SerializeField]
        GameObject missionButtonPrefab;

        /// <summary>
        /// Given to every FocusToMeOnBack that UpdateList adds to a mission button.
        /// </summary>
        public GoBack PsCircle;
        /// <summary>
        /// Only SwitchSelectedButton changes this, and it sets the previous button back to Active.
        /// </summary>
        MenuButton currentSelectedButton = null;
        MenuButton currentSelectedDifficultyButton = null;

        /// <summary>
        /// Key of the mission shown in the middle panel. UpdateList resets it to the first listed
        /// mission, and each hover replaces it.
        /// </summary>
        string currentSelectedMission = string.Empty;
        /// <summary>
        /// Set just before StartGame runs and cleared at its end, so hovers and clicks are ignored
        /// while a start is in progress.
        /// </summary>
        bool isStarting = false;
        /// <summary>
        /// The list's y position as placed in the scene, used for campaigns with 8 or fewer
        /// missions. The field below is used when a campaign has more.
        /// </summary>
        float missionListPanelPosY;
        [SerializeField]
        float missionListPanelLowerPosY = 135.0f;

        protected override void OnAwake()
        {
            // Saved once here so SetCampaign can restore it after a longer campaign has moved the
            // list to the lower position.
            missionListPanelPosY = missionListPanel.transform.localPosition.y;
        }

        /// <summary>
        /// Rebuilds the labels every time the screen is enabled. The switcher index is later cast
        /// directly to GameDifficulty, so this list must stay in that enum's order.
        /// </summary>
        void OnEnable()
        {
            List<string> difficultyStrings = new List<string>();
            difficultyStrings.Add(Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_EASY"));
            difficultyStrings.Add(Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_NORMAL"));
            difficultyStrings.Add(Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_HARD"));
            difficultySwitcher.SetOptions(difficultyStrings.ToArray(), SystemSettings.Instance.DefaultDifficultyIndex);
        }

        void OnGUI()
        {
            // A debug-only immediate-mode button, never drawn in release builds.
            if (!Debug.isDebugBuild)
                return;
            
            // ActivateButton matches by mission key. Keys that are not in the campaign currently
            // listed find no button and change nothing.
            if (GUILayout.Button("UNLOCK ALL"))
            {
                ActivateButton("SinOfDamnation/Intro 1");
                ActivateButton("SinOfDamnation/Intro 2");
                ActivateButton("SinOfDamnation/Intro 3");
                ActivateButton("SinOfDamnation/Mission 1");
                ActivateButton("SinOfDamnation/Mission 2");
                ActivateButton("SinOfDamnation/Mission 3");
                ActivateButton("SinOfDamnation/Mission 4");
                ActivateButton("SinOfDamnation/Mission 5");
                ActivateButton("SinOfDamnation/Mission 6");
                ActivateButton("SinOfDamnation/Mission 7");
                ActivateButton("SinOfDamnation/Mission 8");
                ActivateButton("SinOfDamnation/Mission 9");
                ActivateButton("SinOfDamnation/Mission 10");
                ActivateButton("SinOfDamnation/Mission 11");
                ActivateButton("SinOfDamnation/Mission 12");
                ActivateButton("MessengerOfPurgatory/Mission 1");
                ActivateButton("MessengerOfPurgatory/Mission 2");
                ActivateButton("MessengerOfPurgatory/Mission 3");
                ActivateButton("SwordOfHalcyon/Mission 1");
                ActivateButton("SwordOfHalcyon/Mission 2");
                ActivateButton("SwordOfHalcyon/Mission 3");
                ActivateButton("SwordOfHalcyon/Mission 4");
                ActivateButton("SwordOfHalcyon/Mission 5");
                ActivateButton("DefilementOfHonour/Mission 1");
                ActivateButton("DefilementOfHonour/Mission 2");
                ActivateButton("DefilementOfHonour/Mission 3");
                ActivateButton("DefilementOfHonour/Mission 4");
                ActivateButton("DefilementOfHonour/Mission 5");
                ActivateButton("FangsOfFenris/Mission 1");
                ActivateButton("FangsOfFenris/Mission 2");
                ActivateButton("FangsOfFenris/Mission 3");
                ActivateButton("HarbingerOfTorment/Mission 1");
                ActivateButton("HarbingerOfTorment/Mission 2");
                ActivateButton("HarbingerOfTorment/Mission 3");
                ActivateButton("HarbingerOfTorment/Mission 4");
                ActivateButton("HarbingerOfTorment/Mission 5");
                ActivateButton("FortressOfDesolation/Mission 1");
                ActivateButton("FortressOfDesolation/Mission 2");
                ActivateButton("FortressOfDesolation/Mission 3");
                ActivateButton("FortressOfDesolation/Mission 4");
                ActivateButton("FortressOfDesolation/Mission 4B");
                ActivateButton("FortressOfDesolation/Mission 5");
                ActivateButton("DutyAndHonour/Mission 1");
                ActivateButton("DutyAndHonour/Mission 2");
                ActivateButton("DutyAndHonour/Mission 3");
                ActivateButton("SpaceHulk_SE/Activate/Mission 1");
                ActivateButton("SpaceHulk_SE/Activate/Mission 2");
                ActivateButton("SpaceHulk_SE/Activate/Mission 3");
            }
        }

        /// <summary>
        /// Looks up the button by GameObject name under RightPanel/MissionList and does nothing if
        /// no child has that name.
        /// </summary>
        void DeactivateButton(string name)
        {
            Transform buttonTransform = transform.FindChild("RightPanel/MissionList/"+name);

            if (buttonTransform)
            {
                buttonTransform.gameObject.GetComponent<MenuButton>().State = MenuButton.ButtonState.Inactive;
            }
        }

        /// <summary>
        /// Matches on the release-event parameter, which SetButtonInfo sets to the mission key,
        /// rather than on the GameObject name. Every direct child with that key is set to Active,
        /// including one that was Selected.
        /// </summary>
        void ActivateButton(string missionKey)
        {
            for (int i = 0; i < missionListPanel.transform.childCount; i++)
            {
                MenuButton button = missionListPanel.transform.GetChild(i).GetComponent<MenuButton>();

                if (button != null)
                {
                    if (button.onReleasedEventHandler.Parameter == missionKey)
                    {
                        button.State = MenuButton.ButtonState.Active;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same name lookup as DeactivateButton and does nothing if the button is not
        /// found.
        /// </summary>
        void SelectButton(string name)
        {
            Transform buttonTransform = transform.FindChild("RightPanel/MissionList/"+name);

            if (buttonTransform)
            {
                SwitchSelectedButton(buttonTransform.gameObject.GetComponent<MenuButton>());
            }
        }

        /// <summary>
        /// Skips silently when either the child or its MenuButton is missing.
        /// </summary>
        void SetButtonText(string name, string text)
        {
            Transform buttonTransform = transform.FindChild("RightPanel/MissionList/"+name);

            if (buttonTransform)
            {
                MenuButton menuButton = buttonTransform.gameObject.GetComponent<MenuButton>();

                if (menuButton)
                {
                    menuButton.Text = text;
                }
            }
        }

        /// <summary>
        /// Keeps at most one mission button in the Selected state. newButton must not be null,
        /// because its State is set unconditionally.
        /// </summary>
        void SwitchSelectedButton(MenuButton newButton)
        {
            if (currentSelectedButton != null)
            {
                currentSelectedButton.State = MenuButton.ButtonState.Active;
            }
            currentSelectedButton = newButton;
            currentSelectedButton.State = MenuButton.ButtonState.Selected;
        }

        void SwitchSelectedDifficultyButton(MenuButton newButton)
        {
            if (currentSelectedDifficultyButton != null)
            {
                currentSelectedDifficultyButton.State = MenuButton.ButtonState.Active;
            }
            currentSelectedDifficultyButton = newButton;
            currentSelectedDifficultyButton.State = MenuButton.ButtonState.Selected;
        }

        /// <summary>
        /// The level name is stored before the new state is created and the briefing runs. The
        /// loading notification covers RunBriefing and is hidden right after it returns.
        /// </summary>
        void StartGame(string levelName)
        {
            GameStartData.LevelName = levelName;
            GUIScreenManager.Instance.CreateNewState();
            Hide();
            campaignScreen.Hide();
            mpCampaignScreen.Hide();
            NetworkNotification.Show(Localizer.GetText("MENU_TEXT_CAMPAIGN_MISSION_LOADINGMISSIONBRIEFING"), false, null);
            briefingScreen.Show();
            briefingScreen.RunBriefing();
            NetworkNotification.HideCurrent();
            isStarting = false;
        }

        /// <summary>
        /// The GameObject name and the event parameter are set separately: callers pass a prefixed
        /// name but the bare mission key as the parameter. When isOpen is false the button is
        /// created Inactive.
        /// </summary>
        void SetButtonInfo(MenuButton button, string name, string text, string parameter, bool isOpen)
        {
            button.name = name;
            button.Text = text;
            button.onReleasedEventHandler.Parameter = parameter;
            button.onReleasedEventHandler.Target = gameObject;
            button.onReleasedEventHandler.IncludeParameter = true;
            button.onReleasedEventHandler.FunctionName = "OnButtonClicked";
            button.onHoverEventHandler.Parameter = parameter;
            button.onHoverEventHandler.Target = gameObject;
            button.onHoverEventHandler.IncludeParameter = true;
            button.onHoverEventHandler.FunctionName = "OnButtonHover";
            button.State = isOpen ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
        }

        /// <summary>
        /// Destroys the old buttons, creates one button per eligible mission in ascending key
        /// order, then links the buttons for up/down gamepad navigation.
        /// </summary>
        void UpdateList(string campaignKey)
        {
            CampaignData cd = MissionController.Instance.GetCampaign(campaignKey);
            SortedDictionary<int, MissionData> list = cd.Missions;
            currentSelectedMission = string.Empty;            
            TransformHelper.DestroyAllChildren(missionListPanel.transform, true);

            // Counts down across the buttons that are built. The first button is named
            // "999_<key>", the second "998_<key>", and so on.
            int descNumber = 999;

            foreach (MissionData mission in list.Values)
            {
                // In network mode, missions without the Multiplayer flag get no button at all.
                if (campaignScreen.IsNetworkMode && !mission.Multiplayer)
                {
                    // ignore non-mp
                    continue;
                }

                MenuButton mb = NGUITools.AddChild(missionListPanel.gameObject, missionButtonPrefab).GetComponent<MenuButton>();

                GamepadController gamepad = GamepadController.Instance;

                // Every button is open in network or hotseat mode. In other modes a button is open
                // only if its mission is unlocked.
                SetButtonInfo(mb, descNumber+"_"+mission.MissionKey, mission.LocalizedName.ToUpper(), mission.MissionKey, (campaignScreen.IsNetworkMode) || (campaignScreen.MPModeType == CampaignScreen.MPMode.Hotseat) || (mission.IsUnlocked()));
                descNumber--;

                // The first mission that gets a button becomes the default. If every mission is
                // filtered out, the value stays empty.
                if (currentSelectedMission == string.Empty)
                    currentSelectedMission = mission.MissionKey;
            }

            // Asks the grid to lay out the newly added children again.
            missionListPanel.repositionNow = true;

            FocusToMeOnBack lastFocus = null;
            
            UIButtonKeys lastButtonKeys = null;
            
            // Chains the buttons in the order they are found. For buttons A, B, C: A's down is B,
            // B's up is A, B's down is C, C's up is B, and only A starts selected.
            UIButtonKeys[] buttonKeyList = missionListPanel.gameObject.GetComponentsInChildren<UIButtonKeys>();
            
            foreach (UIButtonKeys buttonKeys in buttonKeyList)
            {
                if (lastButtonKeys != null)
                {
                    lastButtonKeys.selectOnDown = buttonKeys;
                    buttonKeys.selectOnUp = lastButtonKeys;
                } 
                else
                {
                    // set the first
                    buttonKeys.startsSelected = true;
                }
                // Each button gets its own FocusToMeOnBack, all sharing the same PsCircle.
                lastFocus = buttonKeys.gameObject.AddComponent<FocusToMeOnBack>();
                lastFocus.PsCircle = PsCircle;
                lastFocus.pressBackWhenBackToMe = true;

                lastButtonKeys = buttonKeys;
            }
        }

        /// <summary>
        /// Opens the middle panel on first use. The image is loaded from Resources using the
        /// mission's TextureKey, and the cast yields null if the loaded asset is not a Texture2D.
        /// </summary>
        void ShowMissionInfo(string missionKey)
        {
            if (!middlePanel.activeSelf)
            {
                middlePanel.SetActive(true);
            }
            MissionData mission = MissionController.Instance.GetMission(missionKey);
            missionName.text = mission.LocalizedName.ToUpper();
            missionImage.mainTexture = Resources.Load("Levels/Textures/MissionImage_" + mission.TextureKey) as Texture2D;
            missionDescription.text = mission.LocalizedDescription;
            currentSelectedMission = missionKey;
        }

        /// <summary>
        /// Must run before the list is used, because it is what fills the list and sets the default
        /// mission that a click or hover relies on.
        /// </summary>
        public void SetCampaign(string campaignKey)
        {
            CampaignData cd = MissionController.Instance.GetCampaign(campaignKey);
            campaignName.text = cd.LocalizedCampaignName.ToUpper();

            // Difficulty is not offered in network or hotseat mode. Otherwise the switcher,
            // GameStartData and the description are all reset to the saved default index.
            if (campaignScreen.IsNetworkMode || campaignScreen.MPModeType == CampaignScreen.MPMode.Hotseat)
            {
                difficultyPanel.SetActive(false);
            } 
            else
            {
	            difficultyPanel.SetActive(true);
                difficultySwitcher.SetCurrentIndex(SystemSettings.Instance.DefaultDifficultyIndex);
                GameStartData.GameDifficulty = (GameDifficulty)SystemSettings.Instance.DefaultDifficultyIndex;
                UpdateDifficultyText(GameStartData.GameDifficulty);
            }

            Vector3 pos = missionListPanel.transform.localPosition;

            // Counts all of the campaign's missions, including ones later filtered out in network
            // mode. A 12-mission campaign moves the list to missionListPanelLowerPosY, 135 by
            // default.
            if (cd.Missions.Values.Count > 8)
            {
                pos.y = missionListPanelLowerPosY;
            } else {
                pos.y = missionListPanelPosY;
            }

            missionListPanel.transform.localPosition = pos;
            missionListPanel.Reposition();

            // Info is shown only after UpdateList, because UpdateList is what chooses the first
            // mission shown.
            UpdateList(campaignKey);
            ShowMissionInfo(currentSelectedMission);
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Hover updates the details and also changes which mission a click will start.
        /// </summary>
        void OnButtonHover(ForwardEvent.SenderParameters parameters)
        {
            if (!isStarting)
            {
                ShowMissionInfo(parameters.Parameter);
            }
        }
        
        /// <summary>
        /// Runs the hover logic first, so currentSelectedMission is the clicked key. In network
        /// mode a click only shows the mission's info.
        /// </summary>
        public void OnButtonClicked(ForwardEvent.SenderParameters parameters)
        {
            if (!isStarting)
            {
                OnButtonHover(parameters);

                if (!campaignScreen.IsNetworkMode)
                {
                    isStarting = true;

                    StartGame(currentSelectedMission);
                }
            }
        }

        /// <summary>
        /// Has a case for Impossible even though the switcher offers only three options. Any value
        /// without a case leaves the previous text in place.
        /// </summary>
        void UpdateDifficultyText(GameDifficulty difficulty)
        {
            switch (difficulty)
            {
                case GameDifficulty.Easy:
                    difficultyDescription.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_DESC_EASY");
                    break;

                case GameDifficulty.Normal:
                    difficultyDescription.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_DESC_NORMAL");
                    break;

                case GameDifficulty.Hard:
                    difficultyDescription.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_DESC_HARD");
                    break;

                case GameDifficulty.Impossible:
                    difficultyDescription.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_DESC_IMPOSSIBLE");
                    break;
            }
        }

        /// <summary>
        /// Also stores the choice as the default index, which SetCampaign and OnEnable read the
        /// next time.
        /// </summary>
        void OnDifficultySwitcherChanged(MonoBehaviour sender)
        {
            int difficultyIndex = difficultySwitcher.GetCurrentIndex();
            GameStartData.GameDifficulty = (GameDifficulty)difficultyIndex;
            UpdateDifficultyText(GameStartData.GameDifficulty);
            SystemSettings.Instance.DefaultDifficultyIndex = difficultyIndex;
        }
    }
}
