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

        static void OpenCampaignList()
        {
            Menu.StartAtHub();
            Host.Click("CampaignButton");
            Menu.Settled(Menu.Screen<CampaignScreen>());
            Host.Click("SelectMissionButton");
            Menu.Settled(Menu.Screen<SelectCampaign>());
        }

        [Fact]
        public void ShippedCampaignsAreListedAndTheMissionListKeepsLockedMissionsInactiveAndTheChosenDifficulty()
        {
            Debug.isDebugBuild = false;
            try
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
            finally
            {
                Debug.isDebugBuild = true;
            }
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
        /// A new profile plays the first campaign: its first mission, won by walking into the exit
        /// zone, opens the next; the last, won by holding out six turns, opens the next campaign,
        /// not the store one. The dice are taken out with the game's own cheats.
        /// </summary>
        [Fact]
        public void WinningTheCampaignsMissionsOpensTheNextMissionThenTheNextCampaign()
        {
            OpenCampaignList();
            foreach (string mission in new[] { "999_MessengerOfPurgatory/Mission 1", "998_MessengerOfPurgatory/Mission 2" })
            {
                Host.Click("999_MessengerOfPurgatory");
                Menu.Settled(Menu.Screen<SelectMission>());
                Host.Click(mission);
                Assert.True(Menu.Settled(Menu.Screen<BriefingScreen>()));
                Host.Click("ContinueButton");
                Host.RunUntil(() => StateManager.State != GameStates.None && IngameGUIManager.Instance != null && IngameGUIManager.Instance.IsVisible, 600);
                SHModel.Instance.ExecuteCommand("devilcommander");
                SHModel.Instance.ExecuteCommand("alwayshit_enable");
                InMission.Mission.Deploy();
                if (mission.EndsWith("1"))
                {
                    InMission.Mission.Click("Unit 1");
                    InMission.Mission.Click("tile_2");
                    InMission.Mission.Click("tile_2");
                }
                for (int turn = 0; turn < 6 && Combat.State != CombatState.Finished; turn++)
                {
                    for (int unit = 1; unit <= 4; unit++)
                    {
                        InMission.Mission.Click("Unit " + unit);
                        InMission.Mission.Click("overwatch");
                    }
                    InMission.Mission.Click("EndTurnButton");
                    InMission.Mission.Click("YesButton");
                    Host.RunUntil(() => Combat.State == CombatState.Finished || StateManager.State == GameStates.UserInput && SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction1, 3000);
                }
                Assert.True(Host.RunUntil(() => Host.Find("MainMenuButton").activeInHierarchy, 300));
                Assert.Equal(UnitFaction.Faction1, Combat.PlayerManager.GetWinner().Faction);
                Host.Click("MainMenuButton");
                Host.RunUntil(() => Host.CurrentScene == Scenes.MainMenu && Menu.Settled(Menu.Screen<MainMenuScreen>()), 600);
                Host.Click("CampaignButton");
                Menu.Settled(Menu.Screen<CampaignScreen>());
                Host.Click("SelectMissionButton");
                Menu.Settled(Menu.Screen<SelectCampaign>());
            }
            Assert.False(Host.Find("998_SwordOfHalcyon").GetComponent<MenuButton>().ShowButtonImage);
            Assert.True(Host.Find("997_FangsOfFenris").GetComponent<MenuButton>().ShowButtonImage);
        }
    }
}
