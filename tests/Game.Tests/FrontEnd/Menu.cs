using System.Collections.Generic;
using EvteLio.SpaceHulk.GUI;
using Player;
using UnityEngine;

namespace Game.Tests.FrontEnd
{
    /// <summary>
    /// Starts the program anew to the main menu and drives its screens.
    /// </summary>
    public static class Menu
    {
        /// <summary>
        /// Errors the game logged since the last start.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        public static string NewDataFolder()
        {
            return GameSetup.NewDataFolder();
        }

        public static void Start(string dataFolder = null)
        {
            // The last start ends first, so errors logged while its scenes go are not counted here.
            GameSetup.EndProgram();
            Errors.Clear();
            EngineLoop.LogSink = (type, message) => { if (type == LogType.Error || type == LogType.Exception) Errors.Add(message); };
            GameSetup.StartProgram(dataFolder);
        }

        /// <summary>
        /// Starts with a language already chosen, so the menu opens on the hub.
        /// </summary>
        public static void StartAtHub(string dataFolder = null)
        {
            Start(dataFolder);
            Host.RunUntil(() => Screen<OptionsMenuScreen>().State == ScreenStates.In);
            Host.Click("LanguageButtonUS");
            Settled(Screen<MainMenuScreen>());
        }

        public static T Screen<T>() where T : Component
        {
            return ScreenReferences.Instance.GetComponentInChildren<T>(true);
        }

        /// <summary>
        /// Runs frames until the screen is in and no transition runs.
        /// </summary>
        public static bool Settled(GUIScreen screen)
        {
            return Host.RunUntil(() => screen.State == ScreenStates.In && GUIScreenManager.Instance.InTransition == 0, 300);
        }

        /// <summary>Pad buttons as the program's lines give them, each with its frames; then the screen settles.</summary>
        public static bool Pads(GUIScreen screen, params string[] buttons)
        {
            foreach (string button in buttons)
            {
                Host.Pad(button);
                Host.RunFrames(10);
            }
            return Settled(screen);
        }

        /// <summary>
        /// Ends the run, so the next test starts the program anew.
        /// </summary>
        public static void Stop()
        {
            GameSetup.EndProgram();
        }
    }
}
