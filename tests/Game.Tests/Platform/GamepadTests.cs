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
