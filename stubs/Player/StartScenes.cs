// Stand-in for the engine's scene files: the scenes on the way into the game and between its
// parts (intro video, splash, the empty pass-through, loading, the level's art, unloading).
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace Player
{
    public static class StartScenes
    {
        /// <summary>
        /// The first scene: the intro videos, then "splash".
        /// </summary>
        [Scene("Intro")]
        static void Intro()
        {
            GameObject root = Host.Root("Intro");
            GameObject videoCamera = Host.Child(root, "VideoCamera");
            videoCamera.AddComponent<Camera>();
            root.AddComponent<IntroVideoManager>().VideoCamera = videoCamera;
        }

        /// <summary>
        /// Loads the main menu behind a progress bar and brings the objects that last the whole run:
        /// the save system and the AI's shared data.
        /// </summary>
        [Scene("splash")]
        static void Splash()
        {
            GameObject saveSystem = Host.Root("SaveSystem");
            saveSystem.AddComponent<RunFileSaveSystem>();
            saveSystem.AddComponent<SaveGameController>();
            saveSystem.AddComponent<DontDestroy>();

            GameObject aiData = Host.Root("AISharedData");
            aiData.AddComponent<PS3.AISharedData>();
            aiData.AddComponent<DontDestroy>();

            // On a handheld: whether the device is a TV, before the menu reads it.
            if (Application.platform == RuntimePlatform.Android)
                Host.Root("DetectTV").AddComponent<DetectTV>();

            GameObject root = Host.Root("Splash");
            SplashLoader loader = root.AddComponent<SplashLoader>();
            loader.Root = root;
            loader.LoadCamera = Host.Child<Camera>(root, "LoadCamera");
            loader.barPosition = Host.Child(root, "barPosition").transform;
            loader.emptyProgressBar = new Texture2D();
            loader.fullProgressBar = new Texture2D();
            loader.Trophies = Host.Child<NPTrophies>(root, "Trophies");
            loader.Trophies.enabled = false;
        }

        /// <summary>
        /// The pass-through scene of Scenes.LoadLevelWithEmpty: nothing in it.
        /// </summary>
        [Scene("Empty")]
        static void Empty()
        {
        }

        /// <summary>
        /// The mission's loading screen; it loads the game scene.
        /// </summary>
        [Scene(GameManager.LoadingScene)]
        static void LevelLoading()
        {
            GameObject root = Host.Root("LevelLoading");
            LevelLoadingController controller = root.AddComponent<LevelLoadingController>();
            LoadingScreen(controller, root);
            controller.LoadCamera = Host.Child<Camera>(root, "LoadCamera");
            controller.barPosition = Host.Child(root, "barPosition").transform;
            controller.emptyProgressBar = new Texture2D();
            controller.fullProgressBar = new Texture2D();
        }

        /// <summary>
        /// Frees the mission and goes back to the main menu.
        /// </summary>
        [Scene(GameManager.UnloadScene)]
        static void Unload()
        {
            GameObject root = Host.Root("UnloadResources");
            UnloadResources unload = root.AddComponent<UnloadResources>();
            LoadingScreen(unload, root);
            unload.LoadCamera = Host.Child<Camera>(root, "LoadCamera");
            unload.barPosition = Host.Child(root, "barPosition").transform;
            unload.emptyProgressBar = new Texture2D();
            unload.fullProgressBar = new Texture2D();
        }

        /// <summary>
        /// The picture, mission name and tip of a loading screen.
        /// </summary>
        static void LoadingScreen(MonoBehaviour screen, GameObject root)
        {
            GameObject ui = Host.Child(root, "UI");
            ui.AddComponent<UIRoot>();
            Host.Set(screen, "Root", root);
            Host.Set(screen, "plane", Host.Child(root, "plane"));
            Host.Set(screen, "TipLabel", Host.Child<UILabel>(ui, "TipLabel"));
            Host.Set(screen, "MissionNameLabel", Host.Child<UILabel>(ui, "MissionNameLabel"));
            Host.Set(screen, "MissionImageRenderer", Host.Child<MeshRenderer>(root, "MissionImage"));
        }

        /// <summary>
        /// A level's art scene ("&lt;prefab&gt; mobile"): the art is not shipped, so it is a blank
        /// placeholder holding the level's setup data and a door view (as the editor's placeholder
        /// door) under the id of each door of the level.
        /// </summary>
        [Scene("* mobile")]
        static void LevelArt()
        {
            GameObject root = Host.Root("LevelArt");
            root.AddComponent<LevelSetupData>();
            foreach (LevelObject levelObject in SHModel.Instance.LevelObjects.Values)
            {
                SHDoor door = levelObject as SHDoor;
                if (door == null)
                    continue;
                GameObject view = Host.Child(root, door.ClientID);
                Host.Child<MeshRenderer>(view, "Door01_PS3");
                DoorComp doorComp = view.AddComponent<DoorComp>();
                doorComp.ID = door.ClientID;
                doorComp.doorAnimation = view.AddComponent<Animation>();
                GameScenes.Clips(doorComp.doorAnimation, "DoorOpen", "DoorJammed", "DoorDestroy");
            }
        }
    }
}
