using System;
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using UnityEngine;
using Xunit;

namespace Game.Tests.Platform
{
    public class GamepadTests
    {
        [Fact]
        public void HotseatPadsAreAssignedAndTheMenuAnswersThePadOfTheSideOnTurn()
        {
            // The hotseat mission runs while the pads are set up, on a scene of its own.
            GameSetup.StartMission("MessengerOfPurgatory/Mission 1", GameType.P2P);
            Input.SetJoystickNames("Pad A", "Pad B");
            GameObject menu = Scene.Inactive("Menu");
            try
            {
                GamepadController pad = GamepadController.Instance;
                GUIGlobalColorManager colors = menu.AddComponent<GUIGlobalColorManager>();
                colors.blinkCurve = new AnimationCurve();
                Scene.Set(colors, "scaleCurve", new AnimationCurve());
                Scene.Set(colors, "hilightFlickerCurve", new AnimationCurve());
                SimplyNotification note = Scene.Notification("ControllerMessage");
                note.transform.parent = menu.transform;
                SetUpControllers setUp = Scene.Inactive("SetUpControllers", menu.transform).AddComponent<SetUpControllers>();
                setUp.ControllerMessage = note;
                SwitchBar difficulty = Scene.Inactive("DifficultySwitcher", menu.transform).AddComponent<SwitchBar>();
                difficulty.SetOptions(new[] { "Easy", "Normal", "Hard" }, 0);
                SelectDifficulty keys = Scene.Inactive("SelectDifficulty", menu.transform).AddComponent<SelectDifficulty>();
                keys.Pad = pad;
                keys.LeftArrowButton = Arrow(menu, difficulty, "Previous");
                keys.RightArrowButton = Arrow(menu, difficulty, "Next");
                menu.SetActive(true);
                EngineLoop.RunFrame();

                // The hotseat prompt: the second pad answers first and plays the Terminators.
                bool assigned = false;
                setUp.CheckControllers(() => assigned = true);
                Press(() => note.IsShowing, "Cross_Player_2", () => ControllerDirector.Instance.TerminatorController == 2);
                Press(() => note.IsShowing, "Cross_Player_1", () => assigned);
                Assert.Equal(1, ControllerDirector.Instance.GenestealerController);
                Assert.Equal(2, ControllerDirector.Instance.NumberOfControllers);

                // In the hotseat game only the pad of the side on turn moves the selection.
                Assert.Equal(UnitFaction.Faction1, Combat.TurnController.GetCurrentPlayer().Faction);
                Assert.Equal(2, ControllerDirector.Instance.CurrentController);
                Tap("R1_Player_1");
                Assert.Equal(0, difficulty.GetCurrentIndex());
                Tap("R1_Player_2");
                Assert.Equal(1, difficulty.GetCurrentIndex());

                Combat.ActionResolver.PerformAction(new NextTurnAction());
                Assert.Equal(UnitFaction.Faction2, Combat.TurnController.GetCurrentPlayer().Faction);
                Assert.Equal(1, ControllerDirector.Instance.CurrentController);
                Tap("L1_Player_1");
                Assert.Equal(0, difficulty.GetCurrentIndex());
            }
            finally
            {
                Input.SetJoystickNames();
                ControllerDirector.Instance.Reset();
                UnityEngine.Object.DestroyImmediate(menu);
            }
        }

        static MenuButton Arrow(GameObject menu, SwitchBar bar, string handler)
        {
            GameObject go = Scene.Inactive(handler + "Arrow", menu.transform);
            go.AddComponent<BoxCollider>();
            MenuButton button = go.AddComponent<MenuButton>();
            Scene.Set(button, "onReleased", new ForwardEvent { Target = bar.gameObject, FunctionName = handler });
            return button;
        }

        /// <summary>Holds the button once the prompt shows, until the game has taken it.</summary>
        static void Press(Func<bool> ready, string button, Func<bool> taken)
        {
            Assert.True(RunUntil(ready));
            Input.SetButton(button, true);
            Assert.True(RunUntil(taken));
            Input.SetButton(button, false);
        }

        /// <summary>A short press, and the frames the pad needs to commit it.</summary>
        static void Tap(string button)
        {
            Input.PressButton(button);
            for (int i = 0; i < 12; i++)
            {
                EngineLoop.RunFrame();
            }
        }

        static bool RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                EngineLoop.RunFrame();
            }
            return condition();
        }
    }
}
