using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EvteLio.SpaceHulk.GUI;
using Game.Model;
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.SaveGameSystem;
using Player;
using UnityEngine;

namespace Game.Tests.FrontEnd
{
    /// <summary>
    /// Starts the program at the main menu as a new run would: the services the game keeps for the
    /// whole run start anew, the "SaveSystem" object comes first as the splash scene makes it.
    /// </summary>
    public static class Menu
    {
        /// <summary>
        /// Errors the game logged since the last start.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        public static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "menutests-" + Guid.NewGuid());
        }

        public static void Start(string dataFolder = null)
        {
            foreach (GameObject go in EngineLoop.AllObjects)
                if (go.transform.parent == null)
                    UnityEngine.Object.DestroyImmediate(go);
            Reset(typeof(SaveGameSystem), "instance", new SaveGameSystem());
            Reset(typeof(AchievementRepository), "repository", Activator.CreateInstance(typeof(AchievementRepository), true));
            Reset(AchievementManager.Instance, "initialized", false);
            Reset(typeof(SystemSettings), "instance", null);
            Reset(typeof(MissionController), "instance", null);
            Reset(typeof(PlayerProfile), "instance", null);
            Reset(typeof(MainMenuController), "_firstTime", true);
            Localizer.SetLanguage(null);
            GameStartData.SetSingleMode();
            GameStartData.LevelName = string.Empty;
            GarroTix.NetworkedCombatSystem.Combat.Model = null;
            SelectHotseatSlotScreen.SlotNum = -1;

            EngineLoop.ThrowExceptions = true;
            Errors.Clear();
            EngineLoop.LogSink = (type, message) => { if (type == LogType.Error || type == LogType.Exception) Errors.Add(message); };
            Host.Init(dataFolder ?? NewDataFolder());
            GameObject saveSystem = new GameObject("SaveSystem");
            saveSystem.AddComponent<RunFileSaveSystem>();
            saveSystem.AddComponent<SaveGameController>();
            saveSystem.AddComponent<DontDestroy>();
            Host.Start("MainMenu");
        }

        /// <summary>
        /// Starts with a language already chosen, so the menu opens on the hub.
        /// </summary>
        public static void StartAtHub()
        {
            Start();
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

        static void Reset(object owner, string field, object value)
        {
            Type type = owner as Type ?? owner.GetType();
            type.GetField(field, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner is Type ? null : owner, value);
        }
    }
}
