using EvteLio.SpaceHulk.GUI;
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
    }
}
