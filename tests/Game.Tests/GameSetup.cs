using System;
using System.IO;
using System.Reflection;
using EvteLio.SpaceHulk.GUI;
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model;
using GarroTix.SaveGameSystem;
using Player;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Starts the program as stubs/Player does (the host's scenes from the intro through the splash
    /// to the main menu) and missions from the shipped levels as the briefing's Continue makes them.
    /// </summary>
    public static class GameSetup
    {
        private static bool running;
        private static string runFolder;

        /// <summary>
        /// The user-data folders of the run's starts, removed when the test run ends.
        /// </summary>
        private static readonly string DataRoot = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid());

        static GameSetup()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (Directory.Exists(DataRoot)) Directory.Delete(DataRoot, true); };
        }

        public static string NewDataFolder()
        {
            return Path.Combine(DataRoot, Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Starts the program anew with the given user-data folder (a new one by default): the last
        /// start is ended, the intro scene plays through the splash to the main menu.
        /// </summary>
        public static void StartProgram(string dataFolder = null)
        {
            EndProgram();
            // The last start's user data goes unless this start takes it up again.
            if (runFolder != null && runFolder != dataFolder && Directory.Exists(runFolder))
                Directory.Delete(runFolder, true);
            runFolder = dataFolder ?? NewDataFolder();
            running = true;
            EngineLoop.ThrowExceptions = true;
            Host.Init(runFolder);
            Host.Start("Intro");
            Host.RunUntil(() => Host.CurrentScene == Scenes.MainMenu && MainMenuController.Instance != null, 600);
        }

        /// <summary>
        /// Ends the program's start: its objects and the services it kept for the whole run are gone,
        /// as when the program exits.
        /// </summary>
        public static void EndProgram()
        {
            foreach (GameObject go in EngineLoop.AllObjects)
                if (go.transform.parent == null)
                    UnityEngine.Object.DestroyImmediate(go);
            if (!running)
                return;
            running = false;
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
            Combat.Model = null;
            Game.AI.AIDecisionHandler.Instance = null;
            SelectHotseatSlotScreen.SlotNum = -1;
        }

        static void Reset(object owner, string field, object value)
        {
            Type type = owner as Type ?? owner.GetType();
            type.GetField(field, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner is Type ? null : owner, value);
        }

        /// <summary>
        /// Starts the program unless it runs already (the level editor is a program of its own).
        /// </summary>
        public static void InitGlobal()
        {
            if (!running || Host.CurrentScene == "Editor")
                StartProgram();
        }

        /// <summary>
        /// Forgets the units of an earlier mission in the kept sight data, as leaving a mission does.
        /// </summary>
        public static void ClearSightData()
        {
            InitGlobal();
            Singleton<PS3.AISharedData>.Instance.ClearData();
        }

        public static SHModel StartMission(string level, GameType gameType = GameType.Single, GameDifficulty difficulty = GameDifficulty.Normal)
        {
            InitGlobal();
            // The last mission is left as the in-game menu's Quit leaves it, back to the main menu.
            if (GameManager.Instance != null)
                GameManager.Exit(false);
            Host.RunUntil(() => Host.CurrentScene == Scenes.MainMenu, 600);
            ClearSightData();
            SHModel model = new SHModel();
            Combat.Model = model;
            model.Init(level, gameType, difficulty, 0);
            return model;
        }
    }
}
