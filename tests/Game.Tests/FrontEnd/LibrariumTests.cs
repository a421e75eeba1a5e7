/*
 * Each test opens the Librarium and checks a part of it. Banner choices in the configurator must
 * become a banner string that the profile still holds after a restart on the same data folder. The
 * campaign banner must only move forward, and the hub must draw it. The achievement list must
 * mirror the repository, with one tracker set by hand, and the statistics tab must replace it. The
 * manual's pages and story text must show as expected. Menu.Start ends the previous run and clears
 * the error list, and Dispose ends each test's own run.
 */
using System.Linq;
using EvteLio.SpaceHulk.GUI;
using GarroTix.Achievements;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.FrontEnd
{
    public class LibrariumTests : System.IDisposable
    {
        public void Dispose()
        {
            Menu.Stop();
        }

        /// <summary>
        /// A null folder passes straight to Menu.StartAtHub. The Librarium is returned once it is
        /// in and no transition runs.
        /// </summary>
        static LibrariumScreen OpenLibrarium(string folder = null)
        {
            Menu.StartAtHub(folder);
            Host.Click("LibrariumButton");
            LibrariumScreen librarium = Menu.Screen<LibrariumScreen>();
            Menu.Settled(librarium);
            return librarium;
        }

        /// <summary>
        /// Reads the first material of the renderer on a named child of a banner object; its colour
        /// and texture offset are what the tests compare.
        /// </summary>
        static Material Part(string banner, string part)
        {
            return Host.Find(banner).transform.Find(part).GetComponent<Renderer>().materials[0];
        }

        [Fact]
        public void BannerChoicesBuildTheBannerStringWhichTheProfileSlotKeeps()
        {
            string folder = Menu.NewDataFolder();
            Menu.StartAtHub(folder);
            // A won mission's reward: a second colour.
            PersonalBannerUnlocks.Instance.Unlock(BannerConfiguratorScreen.SelectedCategory.COLOR);
            Host.Click("LibrariumButton");
            LibrariumScreen librarium = Menu.Screen<LibrariumScreen>();
            Menu.Settled(librarium);
            Host.Click("BannerConfiguratorButton");
            Assert.True(Menu.Settled(Menu.Screen<BannerConfiguratorScreen>()));
            // This is the state before any choice is made: BorderButton is inactive and the second
            // colour is hidden.
            Assert.Equal(MenuButton.ButtonState.Inactive, Host.Find("BorderButton").GetComponent<MenuButton>().State);
            Assert.False(Host.Find("Color2").activeSelf);

            Host.Click("BackgroundsButton");
            Host.Click("NextShapeButton");
            // One NextShapeButton click is enough to hide that button.
            Assert.False(Host.Find("NextShapeButton").activeSelf);
            Host.Click("Color1");
            Host.Click("BackButton");

            // The string is compared whole, so any change in how the configurator writes it breaks
            // both checks. The second check follows a program end and restart on the same folder,
            // so the value must come from the profile slot.
            const string banner = "1_0-1-1_0-0_0-0-0_0-0_0-0_0-0-0_0-0-0_0-0-0";
            Assert.True(Menu.Settled(librarium));
            Assert.Equal(banner, PlayerProfile.Instance.PersonalBannerConfig);
            // The Color1 click above is what makes the banner's base part blue.
            Assert.Equal(Color.blue, Part("PersonalBanner", "Base").color);
            Assert.Empty(Menu.Errors);

            Menu.Start(folder);
            Assert.Equal(banner, PlayerProfile.Instance.PersonalBannerConfig);
        }

        [Fact]
        public void TheCampaignBannerMovesOnlyForwardWithProgressAndTheHubShowsIt()
        {
            string folder = Menu.NewDataFolder();
            Menu.StartAtHub(folder);
            MissionController missions = MissionController.Instance;
            // Only the first call moves the banner: an earlier mission of the same campaign, or a
            // mission of another campaign, must return false afterwards.
            Assert.True(missions.UnlockCampaignBanner(missions.GetMission("SinOfDamnation/Mission 2")));
            Assert.False(missions.UnlockCampaignBanner(missions.GetMission("SinOfDamnation/Mission 1")));
            Assert.False(missions.UnlockCampaignBanner(missions.GetMission("MessengerOfPurgatory/Mission 1")));
            // The stored string is compared whole, and it must show only the first unlock.
            Assert.Equal("0_1_1_1_2_0_5", PlayerProfile.Instance.CampaignBannerConfig);
            Host.Start("MainMenu");

            Menu.Start(folder);
            Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
            // The hub shows the banner through texture offsets in sixths. The 4 is the number of
            // decimal places xUnit uses for this float comparison.
            Assert.Equal(2f / 6f, Part("CampaignBanner", "LowerRight").mainTextureOffset.x, 4);
            Assert.Equal(1f / 6f, Part("CampaignBanner", "LowerLeft").mainTextureOffset.x, 4);
            Assert.False(Host.Find("GenestealerHead").activeSelf);
        }

        [Fact]
        public void TheAchievementListShowsEachAchievementsStateAndStatisticsReplaceIt()
        {
            Menu.StartAtHub();
            ((AchievementTracker)AchievementRepository.Instance.Achievements["ASTARTES"].Tracker).SetTrackerData(1);
            Host.Click("LibrariumButton");
            Menu.Settled(Menu.Screen<LibrariumScreen>());

            AchievementHolder[] rows = Host.Find("AchievementsPanel").GetComponentsInChildren<AchievementHolder>();
            // The panel must hold exactly one row per achievement in the repository.
            Assert.Equal(AchievementRepository.Instance.Achievements.Count, rows.Length);
            // Single throws unless exactly one row uses the ASTARTES sprite, so the sprite name
            // alone identifies the row.
            AchievementHolder astartes = rows.Single(r => r.transform.Find("Image").GetComponent<UISprite>().spriteName == "ASTARTES");
            Assert.Equal(AchievementHolder.HolderState.Unlocked, astartes.State);
            // The name label is compared with the text key itself.
            Assert.Equal("ACH_ASTARTES_NAME", astartes.transform.Find("Name").GetComponent<UILabel>().text);
            Assert.Equal(rows.Length - 1, rows.Count(r => r.State == AchievementHolder.HolderState.Locked));

            Host.Click("StatisticsButton");
            Assert.True(Host.Find("StatisticsPanel").activeSelf);
            Assert.False(Host.Find("AchievementsPanel").activeSelf);
            Assert.Equal(MenuButton.ButtonState.Selected, Host.Find("StatisticsButton").GetComponent<MenuButton>().State);
            Assert.Empty(Menu.Errors);
        }

        [Fact]
        public void TheManualsPagesTurnWithNextAndPrevious()
        {
            OpenLibrarium();
            Host.Click("ManualButton");
            Assert.True(Menu.Settled(Menu.Screen<ManualScreen>()));
            Host.Click("RulesButton");
            // Thirty frames stand in for a settle check, because the rules pages have no screen of
            // their own to wait on.
            Host.RunFrames(30);
            MenuButton prev = Host.Find("PrevPageButton").GetComponent<MenuButton>();
            MenuButton next = Host.Find("NextPageButton").GetComponent<MenuButton>();
            Assert.True(Host.Find("Page1").activeSelf);
            Assert.False(Host.Find("Page2").activeSelf);
            // On page 1 Prev is inactive. Two Next clicks reach page 3, where Next turns inactive,
            // and one Prev click from there makes Next active again.
            Assert.Equal(MenuButton.ButtonState.Inactive, prev.State);

            Host.Click("NextPageButton");
            Host.Click("NextPageButton");
            Assert.True(Host.Find("Page3").activeSelf);
            Assert.False(Host.Find("Page1").activeSelf);
            Assert.Equal(MenuButton.ButtonState.Inactive, next.State);

            Host.Click("PrevPageButton");
            Assert.True(Host.Find("Page2").activeSelf);
            Assert.Equal(MenuButton.ButtonState.Active, next.State);
            Assert.Empty(Menu.Errors);
        }

        [Fact]
        public void TheStoryPageShowsEveryLineThatFitsItsWindow()
        {
            OpenLibrarium();
            Host.Click("ManualButton");
            Assert.True(Menu.Settled(Menu.Screen<ManualScreen>()));
            Host.Click("StoryButton");
            Host.RunFrames(30);
            UILabel text = Host.Find("StoryScreen").transform.Find("Text").GetComponent<UILabel>();
            // The label must hold exactly the three story line keys joined by newlines, with
            // nothing before, between or after them.
            Assert.Equal("MANUAL_STORY_LINE1\nMANUAL_STORY_LINE2\nMANUAL_STORY_LINE3", text.text);
        }
    }
}
