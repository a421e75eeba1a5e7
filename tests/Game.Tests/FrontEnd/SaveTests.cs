/*
 * Checks saving and loading from the front end. It covers which slot number writes which save file
 * for each game type, listing and loading a saved game, starting a hotseat game, profile progress
 * kept across a restart, and options kept across a restart. The restart tests pass one data folder
 * to both starts, so the second start reads what the first wrote. PlayMission skips the menus by
 * setting a fresh SHModel as Combat.Model and initialising the level on it. Dispose stops the menu
 * after each test.
 */
using System.IO;
using System.Linq;
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.SaveGameSystem;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.FrontEnd
{
    public class SaveTests : System.IDisposable
    {
        public void Dispose()
        {
            Menu.Stop();
        }

        static void PlayMission(GameType type, GameDifficulty difficulty)
        {
            Combat.Model = new SHModel();
            SHModel.Instance.Init("MessengerOfPurgatory/Mission 1", type, difficulty, -1);
        }

        /// <summary>
        /// Each row gives the game type, the requested slot and the one file expected, or null for
        /// none. For example, Single with -1 writes save8.dat, Single with 3 writes nothing, P2P
        /// with 3 writes save3.dat and P2P with 6 writes nothing.
        /// </summary>
        [Theory]
        [InlineData(GameType.Single, 3, null)]
        [InlineData(GameType.Single, 6, "save6.dat")]
        [InlineData(GameType.Single, -1, "save8.dat")]
        [InlineData(GameType.P2P, 6, null)]
        [InlineData(GameType.P2P, 3, "save3.dat")]
        public void SlotRulesKeepHotseatBelowSixAndSinglePlayerFromSix(GameType type, int slot, string file)
        {
            Menu.StartAtHub();
            PlayMission(type, GameDifficulty.Normal);

            SaveGameController.Instance.SaveGame(slot);

            // Only file names matching save*.dat are compared, with save0.dat left out. The
            // expected array must match exactly, so an extra or missing file fails.
            string[] saved = Directory.GetFiles(Application.persistentDataPath, "save*.dat").Select(Path.GetFileName).Where(f => f != "save0.dat").ToArray();
            Assert.Equal(file == null ? new string[0] : new[] { file }, saved);
        }

        [Fact]
        public void ASavedGameIsListedWithItsDetailsAndLoadsFromItsSlot()
        {
            Menu.StartAtHub();
            PlayMission(GameType.Single, GameDifficulty.Hard);
            // As the slot-rule theory shows, -1 in a single-player game writes save8.dat, which is
            // why the load screen below looks for the button with parameter "8".
            SaveGameController.Instance.SaveGame(-1);
            // The live model is dropped and the main menu started again, so the load below goes
            // through the menu screens. This wait's result is not asserted.
            Combat.Model = null;
            Host.Start("MainMenu");
            Host.RunUntil(() => Menu.Screen<MainMenuScreen>().State == ScreenStates.In);

            Host.Click("CampaignButton");
            Menu.Settled(Menu.Screen<CampaignScreen>());
            Host.Click("LoadButton");
            Assert.True(Menu.Settled(Menu.Screen<LoadCampaign>()));
            // Single throws unless exactly one slot button carries "8" as its release parameter.
            GameObject slot = Menu.Screen<LoadCampaign>().GetComponentsInChildren<MenuButton>().Single(b => b.onReleasedEventHandler.Parameter == "8").gameObject;
            Host.Click(slot.name);
            // The details panel shows the saved difficulty as its localisation key.
            Assert.Equal("MENU_TEXT_CAMPAIGN_DIFFICULTY_HARD", Host.Find("DifficultyLabel").GetComponent<UILabel>().text);

            // Starting the slot must rebuild the model with the saved level and difficulty.
            Host.Click("StartSlotButton");
            Assert.NotNull(SHModel.Instance);
            Assert.Equal("MessengerOfPurgatory/Mission 1", SHModel.Instance.LevelName);
            Assert.Equal(GameDifficulty.Hard, SHModel.Instance.CurrentGameDifficulty);
        }

        [Fact]
        public void HotseatPlaysTwoPlayersOnOneMachineInTheChosenSlotWithEveryMissionOpen()
        {
            Menu.StartAtHub();
            Host.Click("HotseatButton");
            SelectHotseatSlotScreen hotseat = Menu.Screen<SelectHotseatSlotScreen>();
            Assert.True(Menu.Settled(hotseat));
            // The game type is already P2P on the slot screen, before any slot is chosen.
            Assert.Equal(GameType.P2P, GameStartData.StartGameType);

            Host.Click("Slot2");
            Assert.Equal(2, SelectHotseatSlotScreen.SlotNum);
            Host.Click("CreateHotseatButton");
            Assert.True(Menu.Settled(Menu.Screen<SelectCampaign>()));
            Host.Click("999_MessengerOfPurgatory");
            Assert.True(Menu.Settled(Menu.Screen<SelectMission>()));
            // Mission 2 is Active without any unlock here, which the test name takes as every
            // mission being open in hotseat.
            Assert.Equal(MenuButton.ButtonState.Active, Host.Find("998_MessengerOfPurgatory/Mission 2").GetComponent<MenuButton>().State);
            Host.Click("999_MessengerOfPurgatory/Mission 1");
            Assert.True(Menu.Settled(Menu.Screen<BriefingScreen>()));
            Host.Click("ContinueButton");

            Assert.True(Host.RunUntil(() => SHModel.Instance != null, 200));
            Assert.Equal(GameType.P2P, SHModel.Instance.CurrentGameType);
            Assert.Equal(GameDifficulty.Normal, SHModel.Instance.CurrentGameDifficulty);
            // Faction2 is driven by a player, not an AI, so both sides are played on one machine.
            Assert.Equal(UnitControllerType.Player, Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2).Controller);
        }

        [Fact]
        public void ProgressAndBannerAreKeptInTheProfileSlotAcrossARestart()
        {
            string folder = Menu.NewDataFolder();
            Menu.StartAtHub(folder);
            MissionController.Instance.UnlockMission(MissionController.Instance.GetMission("MessengerOfPurgatory/Mission 2"));
            PlayerProfile.Instance.PersonalBannerConfig = "1_2_3";
            // Written out before the restart; the next Menu.Start reads the same folder.
            SaveGameSystem.Instance.Save();
            Host.Start("MainMenu");

            Menu.Start(folder);
            Assert.True(MissionController.Instance.Unlocks["MessengerOfPurgatory/Mission 2"]);
            // Only the mission unlocked above changes, while another campaign's Mission 2 stays
            // locked.
            Assert.False(MissionController.Instance.Unlocks["SwordOfHalcyon/Mission 2"]);
            Assert.Equal("1_2_3", PlayerProfile.Instance.PersonalBannerConfig);
            // The banner is kept in the profile and must not show up among the option attributes.
            Assert.False(SaveGameSystem.Instance.GetOptions().HasAttribute("PersonalBannerConfig"));
        }

        [Fact]
        public void OptionsChangedAreKeptAfterBackAndAfterARestart()
        {
            string folder = Menu.NewDataFolder();
            Menu.StartAtHub(folder);
            Host.Click("OptionsButton");
            Assert.True(Menu.Settled(Menu.Screen<OptionsMenuScreen>()));
            Host.Click("GameplayButton");
            Host.Click("BattleLogCheckBox");
            // One step of Next, applied, shows up as index 1 after the restart.
            Host.Click("AnimationSpeedBarNext");
            Host.Click("ApplyButton");
            Host.Click("VideoButton");
            Host.Click("VFXCheckBox");
            Host.Click("ResolutionBarNext");
            Host.Click("ApplyButton");
            Host.Click("BackButton");
            Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
            Assert.False(SystemSettings.Instance.BattleLog);
            Assert.False(SystemSettings.Instance.ShowVFX);

            Menu.Start(folder);
            Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
            Assert.False(SystemSettings.Instance.BattleLog);
            Assert.False(SystemSettings.Instance.ShowVFX);
            Assert.Equal(1, SystemSettings.Instance.AnimationSpeedIndex);
            Assert.Equal("US", SystemSettings.Instance.PreferredLanguage);
            // The resolution is the engine's to keep: the next run starts at it.
            Host.Click("OptionsButton");
            Assert.True(Menu.Settled(Menu.Screen<OptionsMenuScreen>()));
            Host.Click("VideoButton");
            Assert.Equal("1920x1080", Host.Find("ResolutionBar").GetComponent<SwitchBar>().GetText());
        }
    }
}
