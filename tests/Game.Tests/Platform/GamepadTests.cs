using System;
using EvteLio.SpaceHulk.GUI;
using Game.Tests.FrontEnd;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Platform
{
    public class GamepadTests : IDisposable
    {
        public void Dispose()
        {
            Input.SetJoystickNames();
            ControllerDirector.Instance.Reset();
            Menu.Stop();
        }

        [Fact]
        public void HotseatPadsAreAssignedFromTheMenuAndThePadOfTheSideOnTurnPlays()
        {
            Menu.StartAtHub();
            Input.SetJoystickNames("Pad A", "Pad B");
            Host.Click("HotseatButton");

            // The hotseat prompt: the second pad answers first and plays the Terminators.
            Press("Cross_Player_2", () => ControllerDirector.Instance.TerminatorController == 2);
            Press("Cross_Player_1", () => Menu.Screen<SelectHotseatSlotScreen>().State == ScreenStates.In);
            Assert.Equal(1, ControllerDirector.Instance.GenestealerController);
            Assert.Equal(2, ControllerDirector.Instance.NumberOfControllers);

            GameSetup.StartMission("MessengerOfPurgatory/Mission 1", GameType.P2P);
            Assert.Equal(2, ControllerDirector.Instance.CurrentController);
            Combat.ActionResolver.PerformAction(new NextTurnAction());
            Assert.Equal(1, ControllerDirector.Instance.CurrentController);
        }

        [Fact]
        public void APadAloneGoesFromTheHubThroughTheListsAndTheBriefingIntoTheFirstMission()
        {
            Menu.StartAtHub();
            foreach (GUIScreen screen in new GUIScreen[] { Menu.Screen<CampaignScreen>(), Menu.Screen<SelectCampaign>(), Menu.Screen<SelectMission>(), Menu.Screen<BriefingScreen>() })
            {
                Host.Pad("Cross");
                Assert.True(Menu.Settled(screen), screen.name);
            }
            // Circle backs out to the list, whose row keeps the selection.
            Host.Pad("Circle");
            Assert.True(Menu.Settled(Menu.Screen<SelectMission>()));
            Host.Pad("Cross");
            Assert.True(Menu.Settled(Menu.Screen<BriefingScreen>()));
            Host.Pad("Start");
            Assert.True(Host.RunUntil(() => IngameGUIManager.Instance != null && StateManager.State == GameStates.UserInput, 2000));
            Assert.Equal("MessengerOfPurgatory/Mission 1", GameStartData.LevelName);
        }

        [Fact]
        public void AfterCircleFromAnEmptyLoadListThePadStillDrivesTheHub()
        {
            Menu.StartAtHub();
            Assert.True(Menu.Pads(Menu.Screen<MainMenuScreen>(), "Cross", "Down", "Cross", "Circle"));
            // The selection was left on the hidden Load button: the hub's first button takes it and the key.
            Assert.True(Menu.Pads(Menu.Screen<SelectHotseatSlotScreen>(), "Down", "Cross"));
        }

        [Fact]
        public void APadAloneMovesAnOptionsSliderOpensAManualPageChoosesAHotseatSlotAndAnswersQuit()
        {
            Menu.StartAtHub();
            MainMenuScreen hub = Menu.Screen<MainMenuScreen>();
            Assert.True(Menu.Pads(Menu.Screen<OptionsMenuScreen>(), "Down", "Down", "Down", "Cross", "Cross", "Left"));
            Assert.True(Host.Find("MusicSlider").GetComponent<EvteLio.SpaceHulk.GUI.Slider>().Result < 1f);
            Assert.True(Menu.Pads(hub, "Circle"));
            Assert.True(Menu.Pads(Menu.Screen<ManualScreen>(), "Down", "Down", "Cross", "Down", "Cross"));
            // The rules page takes the selection: Cross turns it; Circle comes back to its button.
            GUIScreen rules = Host.Find("RulesScreen").GetComponent<GUIScreen>();
            Assert.True(Menu.Pads(rules, "Cross", "Cross"));
            Assert.True(Host.Find("Page2").activeInHierarchy);
            Assert.True(Menu.Pads(Menu.Screen<ManualScreen>(), "Circle"));
            Assert.Equal("RulesButton", UICamera.selectedObject.name);
            // Opened again, the page's first button takes the selection again.
            Assert.True(Menu.Pads(rules, "Cross"));
            Assert.Equal("NextPageButton", UICamera.selectedObject.name);
            Assert.True(Menu.Pads(Menu.Screen<ManualScreen>(), "Circle"));
            Assert.True(Menu.Pads(hub, "Circle", "Circle"));
            Assert.True(Menu.Pads(Menu.Screen<SelectHotseatSlotScreen>(), "Down", "Cross", "Down", "Cross"));
            Assert.Equal(2, SelectHotseatSlotScreen.SlotNum);
            // Circle gives the hub back its selection; the locked chapter button is passed over on the way to Quit.
            Menu.Pads(hub, "Circle", "Down", "Down", "Down", "Down", "Cross", "Down", "Cross");
            Assert.False(Application.QuitRequested);
            Menu.Pads(hub, "Down", "Down", "Down", "Down", "Down", "Cross", "Cross");
            Assert.True(Application.QuitRequested);
        }

        /// <summary>Holds the button once the prompt shows, until the game has taken it.</summary>
        static void Press(string button, Func<bool> taken)
        {
            Assert.True(Host.RunUntil(() => Host.Find("ControllerMessage").GetComponent<SimplyNotification>().IsShowing, 300));
            Input.SetButton(button, true);
            Assert.True(Host.RunUntil(taken, 300));
            Input.SetButton(button, false);
        }
    }
}
