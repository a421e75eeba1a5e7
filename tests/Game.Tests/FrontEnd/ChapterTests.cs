/*
 * Each test drives a freshly started menu to check the store-pack chapter campaign. While the
 * campaign is locked, neither the hub's ChapterButton nor the campaign list moves off its screen,
 * even after an outer purchase is handled. Once the campaign is unlocked in a data folder, the
 * next start on that folder opens the chapter dialog, pad input picks Space Wolves, and a mission
 * of that campaign starts with the chosen chapter. Dispose ends the program after every test, so
 * the next test's Menu.Start begins anew.
 */
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.FrontEnd
{
    /// <summary>
    /// The chapter campaign is a store pack: locked until bought or reached through progress.
    /// </summary>
    public class ChapterTests : System.IDisposable
    {
        /// <summary>
        /// xUnit disposes the class instance after each test, including one that failed midway, so
        /// the program is ended whatever state the test left it in.
        /// </summary>
        public void Dispose()
        {
            Menu.Stop();
        }

        [Fact]
        public void ALockedStoreCampaignStaysLockedAndItsChapterButtonOnlyOpensTheStore()
        {
            Menu.StartAtHub();
            MenuButton chapterButton = Host.Find("ChapterButton").GetComponent<MenuButton>();
            Assert.True(chapterButton.ShowButtonImage);
            Host.Click("ChapterButton");
            // Five frames give the click time to act. The chapter screen must then still be
            // inactive and the hub still in.
            Host.RunFrames(5);
            Assert.False(Menu.Screen<ChapterScreen>().gameObject.activeSelf);
            Assert.Equal(ScreenStates.In, Menu.Screen<MainMenuScreen>().State);

            // After the outer purchase is handled, the pack's campaign button still shows its
            // button image (the image a locked campaign shows in the campaign list). Clicking it
            // leaves the list in, and IsCampaignUnlocked stays false.
            Game.Model.DLC.DLCSystem.Instance.HandleOuterDLCPurchase();
            Host.Click("CampaignButton");
            Menu.Settled(Menu.Screen<CampaignScreen>());
            Host.Click("SelectMissionButton");
            SelectCampaign campaigns = Menu.Screen<SelectCampaign>();
            Assert.True(Menu.Settled(campaigns));
            Assert.True(Host.Find("996_FangsOfFenris").GetComponent<MenuButton>().ShowButtonImage);
            Host.Click("996_FangsOfFenris");
            Host.RunFrames(5);
            Assert.Equal(ScreenStates.In, campaigns.State);
            Assert.False(MissionController.Instance.IsCampaignUnlocked("FangsOfFenris"));
            // Errors only holds errors and exceptions logged since Menu.Start, so this covers the
            // whole test.
            Assert.Empty(Menu.Errors);
        }

        [Fact]
        public void OnceTheCampaignIsReachedTheChapterDialogSwitchesTheChapterAndTheSquadsAMissionGives()
        {
            string folder = Menu.NewDataFolder();
            Menu.StartAtHub(folder);
            // The unlock is made in a run on a new data folder. Menu.Start then ends that run and
            // starts again on the same folder, so the chapter dialog must come from what the first
            // run left there.
            MissionController.Instance.UnlockCampaign("FangsOfFenris", true);
            Host.Start("MainMenu");

            // The next start opens on the chapter dialog once.
            Menu.Start(folder);
            ChapterScreen chapter = Menu.Screen<ChapterScreen>();
            Assert.True(Menu.Settled(chapter));
            Assert.False(SystemSettings.Instance.SpaceWolvesFirstTry);
            // With a pad alone: Blood Angels is selected first, Down and Cross choose Space Wolves.
            Assert.True(Menu.Pads(chapter, "Down", "Cross"));
            Assert.Equal(UnitChapter.SpaceWolves, SystemSettings.Instance.Chapter);
            Assert.True(Host.Find("SpaceWolvesPole").GetComponent<Renderer>().enabled);
            Host.Click("BackButton");
            Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
            // After Back the ChapterButton no longer shows the button image it showed while the
            // campaign was locked.
            Assert.False(Host.Find("ChapterButton").GetComponent<MenuButton>().ShowButtonImage);
            // Opened from the hub, the dialog selects the chapter in force.
            Assert.True(Menu.Pads(chapter, "Down", "Down", "Down", "Down", "Down", "Cross"));
            Assert.Equal("SpaceWolvesButton", UICamera.selectedObject.name);
            Assert.True(Menu.Pads(Menu.Screen<MainMenuScreen>(), "Circle"));

            Host.Click("CampaignButton");
            Menu.Settled(Menu.Screen<CampaignScreen>());
            Host.Click("SelectMissionButton");
            Menu.Settled(Menu.Screen<SelectCampaign>());
            Host.Click("996_FangsOfFenris");
            Assert.True(Menu.Settled(Menu.Screen<SelectMission>()));
            Host.Click("999_FangsOfFenris/Mission 1");
            Assert.True(Menu.Settled(Menu.Screen<BriefingScreen>()));
            Host.Click("ContinueButton");

            // Continue loads the mission, so up to 200 frames are allowed for the model to appear.
            // The chapter and the first player's two units are read from that model.
            Assert.True(Host.RunUntil(() => SHModel.Instance != null, 200));
            Assert.Equal(UnitChapter.SpaceWolves, SHModel.Instance.Chapter);
            Assert.Equal(2, SHModel.Instance.GetUnitsByPlayer(Combat.PlayerManager.Players[0]).Count);
        }
    }
}
