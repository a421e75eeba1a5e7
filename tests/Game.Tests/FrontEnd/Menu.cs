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
            GameSetup.ClearSightData();
            if (kept == null)
                Keep();
            foreach (GameObject go in EngineLoop.AllObjects)
                if (go.transform.parent == null && !kept.Contains(go))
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

            // A player's build: a debug build opens every campaign, store packs included.
            Debug.isDebugBuild = false;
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

        static readonly object[] Singletons = { typeof(SaveGameSystem), "instance", typeof(AchievementRepository), "repository", AchievementManager.Instance, "initialized",
            typeof(SystemSettings), "instance", typeof(MissionController), "instance", typeof(PlayerProfile), "instance", typeof(MainMenuController), "_firstTime" };
        static List<GameObject> kept;
        static object[] keptValues;
        static string keptFolder, keptLanguage;
        static Action<LogType, string> keptSink;

        /// <summary>
        /// Puts the run the other tests share back as it was before the first start: its objects,
        /// its services and its save folder.
        /// </summary>
        public static void Stop()
        {
            if (kept == null)
                return;
            foreach (GameObject go in EngineLoop.AllObjects)
                if (go.transform.parent == null && !kept.Contains(go))
                    UnityEngine.Object.DestroyImmediate(go);
            foreach (GameObject go in kept)
                if (go.name == "SaveSystem (kept)")
                    go.name = "SaveSystem";
            for (int i = 0; i < Singletons.Length; i += 2)
                Reset(Singletons[i], (string)Singletons[i + 1], keptValues[i / 2]);
            Application.HostPersistentDataPath = keptFolder;
            Localizer.SetLanguage(keptLanguage);
            EngineLoop.LogSink = keptSink;
            GarroTix.NetworkedCombatSystem.Combat.Model = null;
            Debug.isDebugBuild = true;
            kept = null;
        }

        static void Keep()
        {
            // Only what outlives a scene load is shared with the other tests.
            EngineLoop.ClearScene();
            kept = new List<GameObject>(EngineLoop.AllObjects);
            foreach (GameObject go in kept)
                if (go.name == "SaveSystem")
                    go.name = "SaveSystem (kept)";
            keptValues = new object[Singletons.Length / 2];
            for (int i = 0; i < Singletons.Length; i += 2)
                keptValues[i / 2] = Field(Singletons[i], (string)Singletons[i + 1]).GetValue(Singletons[i] is Type ? null : Singletons[i]);
            keptFolder = Application.persistentDataPath;
            keptLanguage = Localizer.Language;
            keptSink = EngineLoop.LogSink;
        }

        static FieldInfo Field(object owner, string field)
        {
            Type type = owner as Type ?? owner.GetType();
            return type.GetField(field, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
        }

        static void Reset(object owner, string field, object value)
        {
            Field(owner, field).SetValue(owner is Type ? null : owner, value);
        }
    }
}
