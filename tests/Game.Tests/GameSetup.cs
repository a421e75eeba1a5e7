using System.IO;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model;
using GarroTix.SaveGameSystem;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game's services the way the menu scene does, once per test run, and missions from
    /// the shipped levels.
    /// </summary>
    public static class GameSetup
    {
        private static bool initialized;

        public static void InitGlobal()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            Application.HostPersistentDataPath = Path.Combine(Path.GetTempPath(), "gametests-" + System.Guid.NewGuid());
            EngineLoop.ThrowExceptions = true;
            // What the main menu's first Awake does: the user save from the "SaveSystem" object,
            // the language from the settings, the global services, the achievements.
            GameObject saveSystem = new GameObject("SaveSystem");
            saveSystem.AddComponent<RunFileSaveSystem>();
            Object.DontDestroyOnLoad(saveSystem);
            SaveGameSystem.Instance.LoadMemoryStream();
            Localizer.SetLanguage(SystemSettings.Instance.PreferredLanguage);
            GameController.InitGlobal();
            AchievementManager.Instance.Init();
            // The rules' shared sight data lives on a kept scene object.
            new GameObject("AISharedData").AddComponent<PS3.AISharedData>();
            EngineLoop.RunFrame();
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
            // A mission starts on a scene of its own: what an earlier test built is gone, as on a
            // scene load.
            EngineLoop.ClearScene();
            ClearSightData();
            SHModel model = new SHModel();
            Combat.Model = model;
            model.Init(level, gameType, difficulty, 0);
            return model;
        }
    }
}
