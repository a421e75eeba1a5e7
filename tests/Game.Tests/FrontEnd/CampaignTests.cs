using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.FrontEnd
{
    public class CampaignTests : System.IDisposable
    {
        public void Dispose()
        {
            Menu.Stop();
        }

        static void OpenCampaignList(bool start = true)
        {
            if (start)
                Menu.StartAtHub();
            Host.Click("CampaignButton");
            Menu.Settled(Menu.Screen<CampaignScreen>());
            Host.Click("SelectMissionButton");
            Menu.Settled(Menu.Screen<SelectCampaign>());
        }

        /// <summary>
        /// Chooses a mission of a campaign (the first by default) and starts it from its briefing.
        /// </summary>
        static void StartMission(string button, string campaign = "999_MessengerOfPurgatory")
        {
            OpenCampaignList(false);
            Host.Click(campaign);
            Menu.Settled(Menu.Screen<SelectMission>());
            Host.Click(button);
            Assert.True(Menu.Settled(Menu.Screen<BriefingScreen>()));
            Host.Click("ContinueButton");
            Host.RunUntil(() => StateManager.State != GameStates.None && IngameGUIManager.Instance != null && IngameGUIManager.Instance.IsVisible, 600);
        }

        static void BackAtTheMenu()
        {
            Host.RunUntil(() => Host.CurrentScene == Scenes.MainMenu, 600);
            Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
        }

        /// <summary>
        /// A first mission won by play: the sergeant walks from its deploy tile into the exit zone
        /// in the first turn, its command points raised with the game's own cheat.
        /// </summary>
        static void WalkOut(string exit = "tile_2", bool hub = true)
        {
            SHModel.Instance.ExecuteCommand("devilcommander");
            InMission.Mission.Deploy();
            foreach (string button in new[] { "Unit 1", exit, exit })
                InMission.Mission.Click(button);
            Won(hub);
        }

        /// <summary>
        /// A last mission won by holding out six turns on overwatch (the dice taken out with the
        /// game's own cheat).
        /// </summary>
        static void HoldOut()
        {
            SHModel.Instance.ExecuteCommand("alwayshit_enable");
            InMission.Mission.Deploy();
            for (int turn = 0; turn < 6 && Combat.State != CombatState.Finished; turn++)
            {
                // A dead marine's button, or the overwatch of a marine without a gun, is hidden.
                foreach (string button in new[] { "Unit 1", "overwatch", "Unit 2", "overwatch", "Unit 3", "overwatch", "Unit 4", "overwatch", "EndTurnButton", "YesButton" })
                {
                    Host.Click(button);
                    InMission.Mission.Settle();
                }
                Host.RunUntil(() => Combat.State == CombatState.Finished || StateManager.State == GameStates.UserInput && SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction1, 3000);
            }
            Won();
        }

        /// <summary>
        /// The debriefing shows the marines' win; its MainMenuButton leads back to the menu (the hub,
        /// unless the menu opens on another screen).
        /// </summary>
        static void Won(bool hub = true)
        {
            Assert.True(Host.RunUntil(() => Host.Find("MainMenuButton").activeInHierarchy, 300));
            Assert.Equal(UnitFaction.Faction1, Combat.PlayerManager.GetWinner().Faction);
            Host.Click("MainMenuButton");
            if (hub)
                BackAtTheMenu();
            else
                Host.RunUntil(() => Host.CurrentScene == Scenes.MainMenu, 600);
        }

        [Fact]
        public void ShippedCampaignsAreListedAndTheMissionListKeepsLockedMissionsInactiveAndTheChosenDifficulty()
        {
            OpenCampaignList();
            Assert.False(Host.Find("999_MessengerOfPurgatory").GetComponent<MenuButton>().ShowButtonImage);
            Assert.True(Host.Find("998_SwordOfHalcyon").GetComponent<MenuButton>().ShowButtonImage);

            // A locked campaign does not open.
            Host.Click("998_SwordOfHalcyon");
            Assert.Equal(ScreenStates.In, Menu.Screen<SelectCampaign>().State);

            Host.Click("999_MessengerOfPurgatory");
            SelectMission missions = Menu.Screen<SelectMission>();
            Assert.True(Menu.Settled(missions));
            Assert.Equal(MenuButton.ButtonState.Active, Host.Find("999_MessengerOfPurgatory/Mission 1").GetComponent<MenuButton>().State);
            Assert.Equal(MenuButton.ButtonState.Inactive, Host.Find("998_MessengerOfPurgatory/Mission 2").GetComponent<MenuButton>().State);

            Host.Click("DifficultySwitcherNext");
            Assert.Equal(GameDifficulty.Hard, GameStartData.GameDifficulty);
            Assert.Equal((int)GameDifficulty.Hard, SystemSettings.Instance.DefaultDifficultyIndex);

            Host.Click("998_MessengerOfPurgatory/Mission 2");
            Assert.Equal(ScreenStates.In, missions.State);
            Host.Click("999_MessengerOfPurgatory/Mission 1");
            Assert.Equal("MessengerOfPurgatory/Mission 1", GameStartData.LevelName);
            Assert.Equal(GameDifficulty.Hard, GameStartData.GameDifficulty);
        }

        [Fact]
        public void TheBriefingRunsItsStepsAndContinueStartsTheChosenMission()
        {
            OpenCampaignList();
            Host.Click("999_MessengerOfPurgatory");
            Menu.Settled(Menu.Screen<SelectMission>());
            Host.Click("999_MessengerOfPurgatory/Mission 1");

            BriefingScreen briefing = Menu.Screen<BriefingScreen>();
            Assert.True(Menu.Settled(briefing));
            Assert.Equal("C1_M1_NAME", Host.Find("Header").GetComponent<UILabel>().text);
            Assert.Equal(string.Empty, Host.Find("MainBrief").GetComponent<UILabel>().text);
            Assert.True(Host.RunUntil(() => Host.Find("MainBrief").GetComponent<UILabel>().text == "C1_M1_DESC", 60));

            Host.Click("ContinueButton");
            Assert.True(Host.RunUntil(() => SHModel.Instance != null, 200));
            Assert.Equal("MessengerOfPurgatory/Mission 1", SHModel.Instance.LevelName);
            Assert.Equal(GameDifficulty.Normal, SHModel.Instance.CurrentGameDifficulty);
        }

        /// <summary>
        /// A new profile plays the campaigns in turn: a first mission, won by walking into the exit
        /// zone, opens the next; the last, won by holding out six turns, opens the next campaign, not
        /// the store one, until the third campaign's win opens the chapter campaign: the menu then
        /// comes up on the chapter dialog, and the hub's ChapterButton opens it again.
        /// </summary>
        [Fact]
        public void WinningTheCampaignsMissionsOpensTheNextMissionThenTheNextCampaignsUpToTheChapterDialog()
        {
            Menu.StartAtHub();
            StartMission("999_MessengerOfPurgatory/Mission 1");
            WalkOut();
            StartMission("998_MessengerOfPurgatory/Mission 2");
            HoldOut();

            OpenCampaignList(false);
            Assert.False(Host.Find("998_SwordOfHalcyon").GetComponent<MenuButton>().ShowButtonImage);
            Assert.True(Host.Find("997_DefilementOfHonour").GetComponent<MenuButton>().ShowButtonImage);
            Assert.True(Host.Find("996_FangsOfFenris").GetComponent<MenuButton>().ShowButtonImage);

            StartMission("999_SwordOfHalcyon/Mission 1", "998_SwordOfHalcyon");
            WalkOut("tile_16");
            StartMission("998_SwordOfHalcyon/Mission 2", "998_SwordOfHalcyon");
            HoldOut();
            StartMission("997_SwordOfHalcyon/Mission 3", "998_SwordOfHalcyon");
            HoldOut();
            StartMission("999_DefilementOfHonour/Mission 1", "997_DefilementOfHonour");
            WalkOut("tile_2", false);

            Assert.True(MissionController.Instance.IsCampaignUnlocked("FangsOfFenris"));
            Assert.True(Menu.Settled(Menu.Screen<ChapterScreen>()));
            Host.Click("BackButton");
            Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
            Host.Click("ChapterButton");
            Assert.True(Menu.Settled(Menu.Screen<ChapterScreen>()));
        }

        /// <summary>
        /// A second run reads the user save from disk; a won mission makes the save longer (its
        /// unlock and the banner's progress), and the next run comes up at the menu with the unlock.
        /// </summary>
        [Fact]
        public void AMissionWonOnASecondRunKeepsItsUnlockInTheUserSave()
        {
            string folder = Menu.NewDataFolder();
            Menu.StartAtHub(folder);
            Host.Click("OptionsButton");
            Menu.Settled(Menu.Screen<OptionsMenuScreen>());
            Host.Click("BackButton");
            Menu.Start(folder);
            BackAtTheMenu();
            StartMission("999_MessengerOfPurgatory/Mission 1");
            WalkOut();

            Menu.Start(folder);
            BackAtTheMenu();
            Assert.True(MissionController.Instance.Unlocks["MessengerOfPurgatory/Mission 2"]);
        }

        /// <summary>
        /// A game saved from the in-game menu, the mission left by its Quit, then loaded from the
        /// campaign's Load list: the moved unit stands where it was saved.
        /// </summary>
        [Fact]
        public void AGameSavedInAMissionLoadsFromTheMenuOnceTheMissionIsLeft()
        {
            Menu.StartAtHub();
            StartMission("999_MessengerOfPurgatory/Mission 1");
            InMission.Mission.Deploy();
            foreach (string button in new[] { "Unit 2", "tile_51", "tile_51", "OptionsButton", "SaveButton", "SaveSlot(Clone)#1", "OptionsButton", "QuitButton", "YesButton" })
                InMission.Mission.Click(button);
            BackAtTheMenu();

            LoadTheSlot();
            SHUnit unit = SHModel.Instance.Squads[0].Units[1];
            Assert.Equal(51, unit.SafeTile.Id);
            Assert.Equal(GameManager.Instance.Grid.GetTile(51).GetObjectPosition(), UnitManager.GetInstance(unit).transform.position);
        }

        /// <summary>
        /// From the hub: the campaign's Load list, its saved slot started until the player may act.
        /// </summary>
        static void LoadTheSlot()
        {
            Host.Click("CampaignButton");
            Menu.Settled(Menu.Screen<CampaignScreen>());
            Host.Click("LoadButton");
            Assert.True(Menu.Settled(Menu.Screen<LoadCampaign>()));
            Host.Click("SlotButton(Clone)");
            Host.Click("StartSlotButton");
            Assert.True(Host.RunUntil(() => StateManager.State == GameStates.UserInput && IngameGUIManager.Instance != null && IngameGUIManager.Instance.IsVisible, 600));
        }

        /// <summary>
        /// A game saved from the in-game menu, the program ended, and the slot loaded in the next
        /// run: End Turn plays the aliens' turn and hands back to the marines.
        /// </summary>
        [Fact]
        public void AGameSavedInOneRunAndLoadedInTheNextPlaysTheAliensTurn()
        {
            string folder = Menu.NewDataFolder();
            Menu.StartAtHub(folder);
            StartMission("999_MessengerOfPurgatory/Mission 1");
            InMission.Mission.Deploy();
            foreach (string button in new[] { "OptionsButton", "SaveButton", "SaveSlot(Clone)#1" })
                InMission.Mission.Click(button);

            Menu.StartAtHub(folder);
            LoadTheSlot();
            int turn = SHTurnController.Instance.TurnsCount;
            Assert.True(InMission.Mission.EndTurn());
            Assert.True(SHTurnController.Instance.TurnsCount > turn);
            Assert.Equal(UnitFaction.Faction1, SHTurnController.Instance.GetCurrentPlayer().Faction);
        }
    }
}
