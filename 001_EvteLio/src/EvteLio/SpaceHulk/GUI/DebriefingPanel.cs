/*
 * Builds and runs the end-of-mission debriefing screen: it fills in the heading, music, statistics
 * and the text and audio for the result, then handles the buttons for leaving, replaying or going
 * on to the next mission. Init must run first, because it picks a single-player or hotseat setup
 * that writes audioPath and subCaptionText. ShowDebriefing then opens the panel on the statistics
 * tab and starts the Show coroutine, which reads those two fields. For single-player wins, Show
 * also unlocks the campaign banner and may roll a random personal banner unlock, which is saved
 * straight away.
 */
using Game.Model;
using UnityEngine;
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using GarroTix;
using GarroTix.SaveGameSystem;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.Helpers;
using EvteLio.SpaceHulk.GUI;

namespace EvteLio.SpaceHulk.GUI
{
    /// <summary>
    /// MonoBehaviour for the debriefing panel; the serialized fields below are assigned in the
    /// Unity Inspector and are used without null checks, except bannerUnlockPfx.
    /// </summary>
    public class DebriefingPanel : MonoBehaviour
    {
        [SerializeField]
        private UILabel headingUILabel;

        [SerializeField]
        private UILabel subCaption;

        [SerializeField]
        private MenuButton statsButton;

        [SerializeField]
        private MenuButton unlocksButton;
        
        [SerializeField]
        private MenuButton replayButton;

        [SerializeField]
        private MenuButton nextMissionButton;

        [SerializeField]
        private Transform buttonsContainer;

        [SerializeField]
        private Transform debriefingPanelBottomRight;
        
        /// <summary>
        /// Shown for single-player and hidden for hotseat; UpdateCampaignBanner parents the unlock
        /// effect to it and reads its CampaignBannerConfiguratorNew component.
        /// </summary>
        [SerializeField]
        private GameObject campaignBanner;

        [SerializeField]
        private StatisticsView statisticsView;

        [SerializeField]
        private UnlocksView unlocksView;

        [SerializeField]
        private AudioClip victoryMusic;

        [SerializeField]
        private AudioClip failureMusic;

        /// <summary>
        /// Optional effect prefab; when it is left unassigned, UpdateCampaignBanner skips the
        /// particle effect but still refreshes the banner.
        /// </summary>
        [SerializeField]
        private GameObject bannerUnlockPfx;

        /// <summary>
        /// Prefix under a Resources folder; PlayAudio appends the briefing file name to it before
        /// calling Resources.Load.
        /// </summary>
        private const string PathToBriefingAudioFiles = "Audio/Briefings/";

        /// <summary>
        /// Written by SetupSinglePlayer or SetupHotseatPlayer and read by Show; it stays empty when
        /// Init has not run, so no audio is played.
        /// </summary>
        private string audioPath = string.Empty;

        /// <summary>
        /// Also filled by the setup methods; Show copies it into the subCaption label, or clears
        /// the label when it is empty.
        /// </summary>
        private string subCaptionText = string.Empty;

        //-----------------------------------------------------------------------
        private IEnumerator Show()
        {
            // Waits one frame, so this coroutine does its work on the frame after ShowDebriefing
            // activates the panel.
            yield return 0;            
            if (audioPath != string.Empty)
            {
                // The path comes from the scene's debriefing info; PlayAudio logs an error instead
                // of throwing when the clip cannot be loaded.
                PlayAudio(audioPath);
            }            
            if (subCaptionText != string.Empty)
            {
                subCaption.text = subCaptionText;
            }
            else
            {
                subCaption.text = string.Empty;
            }

            // Set flag as unlocked if it's not already
            if (SHModel.Instance.CurrentGameType != GameType.P2P && Combat.CombatType == CombatTypes.Single)
            {
                // Uses the same condition as the single-player branch of Init, so currentMission
                // is only looked up when SetupSinglePlayer has run.
                MissionData currentMission = MissionController.Instance.GetMission(SHModel.Instance.LevelName);

                // UpdateCampaignBanner is only started when UnlockCampaignBanner returns true;
                // otherwise the banner keeps the look it already has.
                if (MissionController.Instance.UnlockCampaignBanner(currentMission))
                {
                    // The coroutine is started by its method name, so renaming
                    // UpdateCampaignBanner would stop it from starting without any compile error.
                    StartCoroutine("UpdateCampaignBanner", currentMission.LocalizedName);
                }

                // unlock random parts if not already unlocked and the player
                // won the match
                if (Combat.PlayerManager.GetWinner().Faction == UnitFaction.Faction1)
                {
                    // Called only for Faction1 wins; that method may unlock a fixed border for one
                    // mission key, then rolls for a random unlock.
                    PersonalBannerUnlockCheck(currentMission); 
                }
            }

            // The bottom-right area is shown only after the result work above; every exit path in
            // OnButtonClicked hides it again.
            debriefingPanelBottomRight.gameObject.SetActive(true);
            IngameGUIManager.SetActive(BattleLogPanel.Instance.gameObject, true);
        }

        //-----------------------------------------------------------------------
        private void SetupSinglePlayer()
        {
            // Sets up the single-player result: heading, music and the debriefing text and audio
            // for a win or a loss, the state of the next-mission button, and the statistics.
            ShowCampaignBanner(true);
            if (Combat.PlayerManager.GetWinner().Faction == UnitFaction.Faction1)
            {
                headingUILabel.text = Localizer.GetText("GAME_TEXT_DEBRIEFING_VICTORY");
                MusicHandler.Instance.PlayMusic(this.victoryMusic);
                subCaptionText = SceneManager.Instance.Info.Debriefing.GetWonText();
                audioPath = SceneManager.Instance.Info.Debriefing.GetWonAudioPath();

                // A null return is treated as the last mission of the campaign, which leads to the
                // campaign unlock check below.
                MissionData nextMission = MissionController.Instance.GetNextMission(SHModel.Instance.LevelName);

                // Three outcomes: a next mission that is unlocked enables the button; no next
                // mission hides the button and may unlock the next campaign; a next mission that
                // is still locked leaves the button visible but inactive.
                if (nextMission != null && nextMission.IsUnlocked())
                {
                    nextMissionButton.State = MenuButton.ButtonState.Active;
                }
                else if (nextMission == null)
                {
                    nextMissionButton.State = MenuButton.ButtonState.Inactive;
                    nextMissionButton.gameObject.SetActive(false);
                    // Runs only on a win that has no next mission, so finishing the last mission
                    // of one campaign unlocks the next campaign in the chain.
                    CheckUnlockNextCampaign();
                }
                else
                {
                    nextMissionButton.State = MenuButton.ButtonState.Inactive;
                }
            }
            else
            {
                headingUILabel.text = Localizer.GetText("GAME_TEXT_DEBRIEFING_DEFEATED");
                MusicHandler.Instance.PlayMusic(this.failureMusic);
                subCaptionText = SceneManager.Instance.Info.Debriefing.GetLostText();
                audioPath = SceneManager.Instance.Info.Debriefing.GetLostAudioPath();

                // On a loss the next-mission button is inactive but stays visible, unlike the case
                // of no next mission.
                nextMissionButton.State = MenuButton.ButtonState.Inactive;
            }

            Player player = Combat.PlayerManager.GetMyPlayer();

            // Statistics
            statisticsView.Kills.text = string.Empty + SHModel.Instance.KilledGSCount;
            // Survivors are counted as all of the player's units minus killed marines; for
            // example, 5 units with 2 killed shows "3/5".
            int totalSpaceMarinesCount = SHModel.Instance.GetGameUnitsByPlayer(player).Count;
            int survivorsSpaceMarinesCount = totalSpaceMarinesCount - SHModel.Instance.KilledSMCount;
            statisticsView.Survivors.text = string.Empty + survivorsSpaceMarinesCount + "/" + totalSpaceMarinesCount;            
        }

        /// <summary>
        /// Maps a finished campaign to the one after it in a fixed chain; the campaign is the first
        /// '/' segment of the level name.
        /// </summary>
        void CheckUnlockNextCampaign(){
            // For example, "SwordOfHalcyon/Mission 3" gives "SwordOfHalcyon", which unlocks
            // "DefilementOfHonour"; a level name without '/' is used whole.
            string campaignName = Combat.Model.LevelName.Split ('/') [0];
			// Campaign names not listed here, including the last one in the chain, unlock nothing.
			switch (campaignName) {
			case "MessengerOfPurgatory":
				MissionController.Instance.UnlockCampaign("SwordOfHalcyon", false);
				break;
			case "SwordOfHalcyon":
				MissionController.Instance.UnlockCampaign("DefilementOfHonour", false);
				break;
			case "DefilementOfHonour":
				MissionController.Instance.UnlockCampaign("FangsOfFenris", false);
				break;
			}
		}
        //-----------------------------------------------------------------------
		private void ShowCampaignBanner(bool campaign)
        {
            // True for single-player and false for hotseat; this is the only place that changes
            // the campaign banner's visibility.
            campaignBanner.SetActive(campaign);
        }

		/// <summary>
		/// Waits 3 seconds, queues the banner-unlock notification with the mission name, plays the
		/// optional effect on the banner, and then applies the player's saved banner configuration
		/// to it.
		/// </summary>
		IEnumerator UpdateCampaignBanner (string missionName) {
			yield return new WaitForSeconds (3.0f);
			GlobalNotification.Queue (Localizer.GetText ("GAME_TEXT_GAMENOTIFICATION_BANNER"), Localizer.GetText ("GAME_TEXT_GAMENOTIFICATION_BANNER_CAMPAIGNUNLOCK"),missionName,null, GlobalNotification.NotificationType.Unlock);
            if (this.bannerUnlockPfx != null)
            {
                GameObject pfx = Instantiate(this.bannerUnlockPfx) as GameObject;
                // Parenting the effect to the banner and zeroing its local position puts the
                // effect exactly on the banner.
                pfx.transform.parent = campaignBanner.transform;
                pfx.transform.localPosition = Vector3.zero;

                // Every ParticleSystem in the prefab's hierarchy is started, so nested effects
                // play as well.
                foreach (var pfxSystem in pfx.GetComponentsInChildren<ParticleSystem>())
                {
                    pfxSystem.Play();
                }
            }
            CampaignBannerConfiguratorNew campaignBannerConfigurator = campaignBanner.GetComponent<CampaignBannerConfiguratorNew>();
            // Applied after the unlock, so the banner shown matches the profile's campaign banner
            // configuration at that moment.
            campaignBannerConfigurator.SetConfiguration(PlayerProfile.Instance.CampaignBannerConfig);
		}
        
        //-----------------------------------------------------------------------
        private BannerConfiguratorScreen.SelectedCategory GetUnlockCategory()
        {
            List<BannerConfiguratorScreen.SelectedCategory> available = new List<BannerConfiguratorScreen.SelectedCategory>();
            // Enum.GetValues walks every category, so new enum members are picked up here without
            // further changes.
            Array cats = Enum.GetValues(typeof(BannerConfiguratorScreen.SelectedCategory));
            foreach (BannerConfiguratorScreen.SelectedCategory c in cats)
            {
                if (c != BannerConfiguratorScreen.SelectedCategory.NONE && PersonalBannerUnlocks.Instance.HasUnlocksLeft(c))
                {
                    // BACKGROUND is kept only on Hard difficulty; on every other difficulty it is
                    // skipped even when unlocks remain.
                    if ((c == BannerConfiguratorScreen.SelectedCategory.BACKGROUND ||
                        c == BannerConfiguratorScreen.SelectedCategory.BACKGROUND||
                        c == BannerConfiguratorScreen.SelectedCategory.BACKGROUND) && SHModel.Instance.CurrentGameDifficulty != GameDifficulty.Hard)
                    { 
                        continue;
                    }
                    available.Add(c);
                }
            }
            if (available.Count == 0)
            {
                return BannerConfiguratorScreen.SelectedCategory.NONE;
            }
            // Random.Range with int arguments excludes the upper bound, so the index stays between
            // 0 and Count - 1.
            return available[UnityEngine.Random.Range(0, available.Count)];
        }

        //-----------------------------------------------------------------------
        private void PersonalBannerUnlockCheck(MissionData currentMission)
        {
            switch (currentMission.MissionKey)
            {
                // Finishing this mission unlocks the border category once, and a notification is
                // shown only the first time.
                case "SinOfDamnation/Intro 1":
                    if(!PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.BORDER))
                    {
                        PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.BORDER);
                        GlobalNotification.Queue(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_PERSONALUNLOCK"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_BORDERUNLOCKED"), null, GlobalNotification.NotificationType.Unlock);
                    }
                break;
            }
            // Thresholds: Easy up to 0.10, Normal up to 0.25, Hard up to 0.50. For example, a roll
            // of 0.3 unlocks on Hard but not on Normal; any other difficulty never unlocks here.
            float chance = UnityEngine.Random.Range(0f, 1f);
            bool doUnlock = false;
            if (SHModel.Instance.CurrentGameDifficulty == GameDifficulty.Easy && chance <= 0.10f)
            {
                doUnlock = true;
            }
            else if (SHModel.Instance.CurrentGameDifficulty == GameDifficulty.Normal && chance <= 0.25f)
            {
                doUnlock = true;
            }
            else if (SHModel.Instance.CurrentGameDifficulty == GameDifficulty.Hard && chance <= 0.50f)
            {
                doUnlock = true;
            }
            if (doUnlock)
            {
                BannerConfiguratorScreen.SelectedCategory category = GetUnlockCategory();
                // Returning here means no notification is queued and no save is made for this
                // roll.
                if (category == BannerConfiguratorScreen.SelectedCategory.NONE)
                {
                    //we got no new unlocks!
                    return;
                }
                string cat = string.Empty;
                // Each case unlocks its category only if unlocks remain, and picks the localized
                // text that names what was unlocked.
                switch (category)
                {
                    case BannerConfiguratorScreen.SelectedCategory.COLOR:
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.COLOR))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.COLOR);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWCOLOR");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.POLE:
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.POLE))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.POLE);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWPOLE");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.BACKGROUND:                        
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.BACKGROUND))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.BACKGROUND);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWSHAPE");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.TOP:                        
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.TOP))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.TOP);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWIMAGES");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.MAIN_PATTERN:
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.MAIN_PATTERN))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.MAIN_PATTERN);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWMAINIMAGEPATTERNS");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.MAIN:                        
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.MAIN))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.MAIN);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWMAINIMAGES");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.BORDER:                        
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.BORDER))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.BORDER);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWBORDERS");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.LOWER_LEFT:
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.LOWER_LEFT))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.LOWER_LEFT);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWLLIMAGES");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.LOWER_CENTER:                        
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.LOWER_CENTER))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.LOWER_CENTER);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWLCIMAGES");
                        }
                        break;
                    case BannerConfiguratorScreen.SelectedCategory.LOWER_RIGHT:                        
                        if (PersonalBannerUnlocks.Instance.HasUnlocksLeft(BannerConfiguratorScreen.SelectedCategory.LOWER_RIGHT))
                        {
                            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.LOWER_RIGHT);
                            cat = Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_NEWLRIMAGES");
                        }
                        break;
                }
                // Queued after the switch; cat is the text picked above, and is empty if the
                // category had no unlocks left.
                GlobalNotification.Queue(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER"), Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_BANNER_PERSONALUNLOCK"), cat, null, GlobalNotification.NotificationType.Unlock);
                // Saved straight away so the unlock persists even if the game exits from this
                // screen.
                SaveGameSystem.Instance.Save();
            }
        }

        //-----------------------------------------------------------------------
        private void ConfigurePersonalBanner(PersonalBannerConfigurator bannerConfigurator, string banner)
        {
            bannerConfigurator.gameObject.SetActive(true);
            bannerConfigurator.SetConfiguration(banner, true);
        }

        //-----------------------------------------------------------------------
        private void SetupHotseatPlayer()
        {
            ShowCampaignBanner(false);
            replayButton.gameObject.SetActive(false);
            nextMissionButton.gameObject.SetActive(false);

            MusicHandler.Instance.PlayMusic(this.victoryMusic);

            // Statistics use the Faction1 player rather than the local player, because in hotseat
            // both sides play on the same device.
            Player imperialFistsPlayer = Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction1);

            // Heading
            if (Combat.PlayerManager.GetWinner().Faction == UnitFaction.Faction1)
            {
                headingUILabel.text = Localizer.GetText("GAME_TEXT_DEBRIEFING_VICTORY");

                // Statistics
                statisticsView.Kills.text = string.Empty + SHModel.Instance.KilledGSCount;
                // The same survivor calculation as single-player: Faction1's units minus killed
                // marines.
                int totalSpaceMarinesCount = SHModel.Instance.GetGameUnitsByPlayer(imperialFistsPlayer).Count;
                int survivorsSpaceMarinesCount = totalSpaceMarinesCount - SHModel.Instance.KilledSMCount;
                statisticsView.Survivors.text = string.Empty + survivorsSpaceMarinesCount + "/" + totalSpaceMarinesCount;

                subCaptionText = SceneManager.Instance.Info.Debriefing.GetWonText();
                audioPath = SceneManager.Instance.Info.Debriefing.GetWonAudioPath();
            }
            else
            {
                // When Faction1 does not win, the kill and survivor labels show the localized N/A
                // text, while the text and audio come from the lost debriefing.
                headingUILabel.text = Localizer.GetText("GAME_TEXT_DEBRIEFING_VICTORY");

                // Statistics
                statisticsView.Kills.text = Localizer.GetText("GAME_TEXT_DEBRIEFING_SURVIVORS_NA");
                statisticsView.Survivors.text = Localizer.GetText("GAME_TEXT_DEBRIEFING_SURVIVORS_NA");

                subCaptionText = SceneManager.Instance.Info.Debriefing.GetLostText();
                audioPath = SceneManager.Instance.Info.Debriefing.GetLostAudioPath();
            }
        }

        //-----------------------------------------------------------------------
        private void PlayAudio(string audioFile)
        {
            // The "as AudioClip" cast yields null when the resource is missing or is not an audio
            // clip, which leads to the error branch.
            AudioClip clip = Resources.Load(PathToBriefingAudioFiles + audioFile) as AudioClip;
            if (clip != null)
            {
                AudioHandler.Instance.PlayAudio(clip);
            }
            else
            {
                Debug.LogError("Missing briefing audiofile " + "Audio/Briefings/" + audioFile);
            }
        }

        //-----------------------------------------------------------------------
        public bool Initted { get; private set; }

        //-----------------------------------------------------------------------
        public void Init()
        {
            // Statistics
            statisticsView.Turns.text = string.Empty + SHTurnController.Instance.CurrentTurn;
            // Turns and completion time are filled for every game type, before the setup for that
            // game type runs.
            statisticsView.CompletionTime.text = StringUtil.TimeToString(SHModel.Instance.GameDuration);

            // P2P is checked before the combat type, so a P2P game always uses the hotseat setup.
            if (SHModel.Instance.CurrentGameType == GameType.P2P)
            {
                SetupHotseatPlayer();
            }
            else if (Combat.CombatType == CombatTypes.Single)
            {
                SetupSinglePlayer();
            }
            else if (SHModel.Instance.CurrentGameType == GameType.NetworkVS)
            {
                // Network game types only log an error; the heading, music and debriefing text are
                // left as they are.
                UnityEngine.Debug.LogError("That's never be happen!");
            }
            else if (SHModel.Instance.CurrentGameType == GameType.NetworkCOOP)
            {
                UnityEngine.Debug.LogError("That's never be happen!");
            }
            else
            {
                Debug.LogError("Game type does not exist!");
            }

            // Set even when no setup branch ran, so Initted only means that Init was called.
            Initted = true;
        }

        //---------------------------------------------------------------------
        public void ShowDebriefing()
        {
            // Activates the panel; this triggers OnEnable, which captures mouse events and
            // activates the in-game GUI.
            IngameGUIManager.SetActive(gameObject, true);
            // Simulates a click on the statistics button so the panel opens on the statistics tab.
            OnButtonClicked(statsButton);

            // Init should have run already, since Show uses audioPath and subCaptionText.
            StartCoroutine(this.Show());
        }

        //---------------------------------------------------------------------
        void OnButtonClicked(MonoBehaviour sender)
        {
            // The main menu button is matched by its GameObject name rather than by reference, so
            // renaming that object in the scene breaks this branch.
            if (sender.name == "MainMenuButton")
            {
                gameObject.SetActive(false);
                debriefingPanelBottomRight.gameObject.SetActive(false);

                // Each exit path hides the panel and its bottom-right area before leaving the
                // scene.
                GameManager.Exit(true);
            }
            else if (sender == replayButton)
            {
                gameObject.SetActive(false);
                debriefingPanelBottomRight.gameObject.SetActive(false);

                GameManager.Restart();
            }
            else if (sender == nextMissionButton)
            {
                gameObject.SetActive(false);
                debriefingPanelBottomRight.gameObject.SetActive(false);

                // Stores the next mission's key and the current difficulty before exiting, so the
                // main menu can open that mission's briefing.
                MainMenuController.StartBriefingThisMission = MissionController.Instance.GetNextMission(GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.LevelName).MissionKey;
                MainMenuController.StartBriefingDifficulty = GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.CurrentGameDifficulty;

                GameManager.Exit(true);
            }
            // Statistics
            else if (sender == statsButton)
            {
                // The two tab branches mirror each other: the chosen tab becomes Selected, the
                // other becomes Active, and only the chosen view's root container is shown.
                statsButton.State = MenuButton.ButtonState.Selected;
                unlocksButton.State = MenuButton.ButtonState.Active;
                IngameGUIManager.SetActive(statisticsView.rootContainer, true);
                IngameGUIManager.SetActive(unlocksView.rootContainer, false);
            }
            // Unlocks
            else if (sender == unlocksButton)
            {
                statsButton.State = MenuButton.ButtonState.Active;
                unlocksButton.State = MenuButton.ButtonState.Selected;
                IngameGUIManager.SetActive(statisticsView.rootContainer, false);
                IngameGUIManager.SetActive(unlocksView.rootContainer, true);
            }
        }

        //-----------------------------------------------------------------------
        void OnEnable()
        {
            // Mouse capture is tied to this panel's lifetime; OnDisable releases it.
            CaptureMouseEvents.EnableFor(gameObject);
            IngameGUIManager.Instance.SetActive(true);
        }

        //-----------------------------------------------------------------------
        void OnDisable()
        {
            CaptureMouseEvents.Disable();
        }

        //---------------------------------------------------------------------------
        [Serializable]
        public class StatisticsView
        {
            public UILabel Turns;
            public UILabel CompletionTime;
            public UILabel Kills;
            public UILabel Survivors;

            public GameObject rootContainer;
        }

        //---------------------------------------------------------------------------
        [Serializable]
        public class UnlocksView
        {
            public GameObject rootContainer;
        }
    }
}
