/*
 * Each test starts the main menu anew. A start with no language chosen opens on the options
 * screen, and choosing German sets the language and relabels the hub. Each hub button opens its
 * screen, and Back returns to the hub. The screen history stays right after a Librarium visit
 * followed by the campaign's Load list. The hotseat screen reopens after its Back, and the shop's
 * Buy logs no errors. Every test but the first uses Menu.StartAtHub, which picks the US language
 * and waits for the hub.
 */
using EvteLio.SpaceHulk.GUI;
using Game.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.FrontEnd
{
    public class MainMenuTests : System.IDisposable
    {
        public void Dispose()
        {
            Menu.Stop();
        }

        [Fact]
        public void FirstRunAsksForTheLanguageAndItsTextsReplaceTheOldOnes()
        {
            // Menu.Start alone picks no language, so the options screen comes up instead of the
            // hub.
            Menu.Start();
            OptionsMenuScreen options = Menu.Screen<OptionsMenuScreen>();
            Assert.True(Menu.Settled(options));
            Host.RunFrames(60);
            // LeftPanel may exist, but it must not be active while it is a direct child of the
            // options screen.
            Assert.False(Host.Find("Fader").activeSelf);
            Assert.False(Host.Find("LeftPanel").activeInHierarchy && Host.Find("LeftPanel").transform.parent == options.transform);

            Host.Click("LanguageButtonDE");

            Assert.Equal("DE", SystemSettings.Instance.PreferredLanguage);
            Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
            Host.RunFrames(2);
            // Two frames let the labels refresh after the hub settles. The check reads the first
            // UILabel found under CampaignButton.
            Assert.Equal("Kampagne", Host.Find("CampaignButton").GetComponentInChildren<UILabel>().text);
        }
    
        [Theory]
        [InlineData("CampaignButton", typeof(CampaignScreen))]
        [InlineData("LibrariumButton", typeof(LibrariumScreen))]
        [InlineData("OptionsButton", typeof(OptionsMenuScreen))]
        public void EachHubButtonOpensItsScreenAndBackReturnsToTheHub(string button, System.Type screenType)
        {
            Menu.StartAtHub();
            MainMenuScreen hub = Menu.Screen<MainMenuScreen>();

            Host.Click(button);
            // The screen is looked up by the Theory's type among ScreenReferences' children,
            // inactive ones included, and cast to GUIScreen so Settled can wait on it.
            GUIScreen screen = (GUIScreen)ScreenReferences.Instance.gameObject.GetComponentInChildren(screenType, true);
            Assert.True(Menu.Settled(screen));
            // While the opened screen is in, the hub object itself must be inactive, and the
            // reverse must hold after Back.
            Assert.False(hub.gameObject.activeSelf);

            Host.Click("BackButton");
            Assert.True(Menu.Settled(hub));
            Assert.False(screen.gameObject.activeSelf);
            Assert.Empty(Menu.Errors);
        }

        /// <summary>
        /// The Librarium's Back takes its screen state off the history, so the campaign's Load, which
        /// cuts the history back to the campaign's state, leaves a Back that hides the campaign.
        /// </summary>
        [Fact]
        public void BackFromTheLoadListAfterTheLibrariumLeavesOnlyTheHub()
        {
            Menu.StartAtHub();
            MainMenuScreen hub = Menu.Screen<MainMenuScreen>();
            Host.Click("LibrariumButton");
            Menu.Settled(Menu.Screen<LibrariumScreen>());
            Host.Click("BackButton");
            Menu.Settled(hub);
            Host.Click("CampaignButton");
            CampaignScreen campaign = Menu.Screen<CampaignScreen>();
            Menu.Settled(campaign);
            Host.Click("LoadButton");
            // Load gets only thirty frames and no settle check before Back. The hub must still
            // settle, and the campaign screen must be inactive thirty frames later.
            Host.RunFrames(30);
            Host.Click("BackButton");
            Assert.True(Menu.Settled(hub));
            Host.RunFrames(30);
            Assert.False(campaign.gameObject.activeSelf);
        }

        /// <summary>
        /// The hotseat screen opens beside the hub; after its Back the hub's HotseatButton opens it again.
        /// </summary>
        [Fact]
        public void TheHotseatScreenOpensAgainAfterItsBack()
        {
            Menu.StartAtHub();
            SelectHotseatSlotScreen hotseat = Menu.Screen<SelectHotseatSlotScreen>();
            for (int i = 0; i < 2; i++)
            {
                // The loop runs twice: the second click checks that Back left the hotseat screen
                // able to open again.
                Assert.True(Host.Click("HotseatButton"));
                Assert.True(Menu.Settled(hotseat));
                Host.Click("BackButton");
                Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
                Assert.False(hotseat.gameObject.activeSelf);
            }
        }
    
        [Fact]
        public void TheShopOpensFromTheLibrariumAndItsBuyButtonAsksTheStoreWithoutErrors()
        {
            Menu.StartAtHub();
            Host.Click("LibrariumButton");
            Menu.Settled(Menu.Screen<LibrariumScreen>());
            Host.Click("ShopButton");
            Assert.True(Menu.Settled(Menu.Screen<ShopScreen>()));
            // Buy's outcome is checked only through Back returning to the Librarium and no errors
            // being logged.
            Host.Click("BuyButton");
            Host.Click("BackButton");
            Assert.True(Menu.Settled(Menu.Screen<LibrariumScreen>()));
            Assert.Empty(Menu.Errors);
        }
    }
}
