/*
 * Bootstraps the main menu. Awake loads save data the first time in the process and saves it on
 * later loads, applies the preferred language, initialises global systems and shows a fader. Start
 * plays the camera container's intro animation, whose events call OnAnimationEvent:
 * "StartFirstScreen" opens the briefing, language panel, chapter menu or main menu, and
 * "StartAnimationEnd" hides the fader. A non-empty StartBriefingThisMission makes the next
 * StartFirstScreen open that mission's briefing. The static label colors are shared with menu
 * buttons such as LanguageButton.
 */
using Game.Model;
using System.Xml.Serialization;
using UnityEngine;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.SaveGameSystem;
using EvteLio.Helpers;

namespace EvteLio.SpaceHulk.GUI
{
    public class MainMenuController : MonoBehaviour
    {
        [SerializeField]
        private MainMenuScreen mainMenuScreen;

        [SerializeField]
        private BriefingScreen briefingScreen;

        [SerializeField]
        private GameObject cameraContainer;

        [SerializeField]
        private GameObject fader;

        [SerializeField]
        private OptionsMenuScreen optionsMenu;

        [SerializeField]
        private AudioClip mainMenuMusic;

        public AudioClip victoryMusic;

        public AudioClip failureMusic;

        [SerializeField]
        private Texture2D cursorTexture;

        /// <summary>
        /// A shared label palette: Selected and Hover are both opaque black, and Pressed is the
        /// Normal color at alpha 100 of 255.
        /// </summary>
        public static Color ColorButtonLabelNormal          = new Color32(190, 255, 223, 255);
        public static Color ColorButtonLabelSelected        = new Color32( 0,  0,   0,    255);
        public static Color ColorButtonLabelHover           = new Color32( 0,  0,   0,    255);
        public static Color ColorButtonLabelInactive        = new Color32( 22, 104, 64,  255);
        public static Color ColorButtonLabelPressed         = new Color32(190, 255, 223, 100);

        public static int iOSQualityLow = 0;
        public static int iOSQualityHigh = 1;

        /// <summary>
        /// Static, so it survives reloading this scene within one run. Only the first Awake loads
        /// the memory stream and invalidates texts; every later Awake saves user data instead.
        /// </summary>
        private static bool _firstTime = true;
        /// <summary>
        /// The next StartFirstScreen event consumes a non-empty value and resets it to empty.
        /// </summary>
        public static string StartBriefingThisMission = string.Empty;
        public static GameDifficulty StartBriefingDifficulty = GameDifficulty.None;

        private void Awake()
        {
            Instance = this;

            if (_firstTime)
            {
                SaveGameSystem.Instance.LoadMemoryStream();
            }
            else
            {
                SaveGameSystem.Instance.SaveUserData();
            }

            Localizer.SetLanguage(SystemSettings.Instance.PreferredLanguage);
            if (_firstTime)
            {
                Localizer.InvalidateTexts();
                _firstTime = false;
            }

            GameController.InitGlobal();

            AchievementManager.Instance.Init();
            // The player's progress lives in slot 1; it is selected and read once both getters
            // of the user save are set.
            SaveGameSystem.Instance.Load(1);

            // A render queue of 10000 draws the fader after the standard queues, so it covers the
            // scene until StartAnimationEnd hides it.
            fader.GetComponent<Renderer>().material.renderQueue = 10000;
            fader.SetActive(true);
            GameController.CleanMemory();
        }

        private void Start()
        {
            ChaptersManager.Instance.UpdateChapter();

            // Passing a null texture restores the default cursor.
            cursorTexture = null;
            Cursor.SetCursor(cursorTexture, new Vector2(7, 3), CursorMode.Auto);
            Cursor.visible = true;

            // Only StartAnimationEnd is attached here; OnAnimationEvent also expects a
            // StartFirstScreen event from the clip.
            AnimationHelper.AddEndEvent(cameraContainer.GetComponent<Animation>().clip, "StartAnimationEnd", "OnAnimationEvent");
            cameraContainer.GetComponent<Animation>().Play();
        }

        public AudioClip MainMenuMusic
        {
            get { return mainMenuMusic; }
        }

        public static MainMenuController Instance { get; private set; }

        public void FadeOut()
        {
            IngameGUIManager.SetActive(fader, true);
            cameraContainer.GetComponent<Animation>().Play("FadeOut");
        }

        private void OnAnimationEvent(string eventName)
        {
            if (eventName == "StartFirstScreen")
            {
                // A pending briefing takes priority over the language and chapter checks. The
                // field is cleared before the briefing is shown, so the request runs once.
                if (StartBriefingThisMission != string.Empty)
                {
                    GameStartData.SetSingleMode();
                    GameStartData.LevelName = StartBriefingThisMission;
                    GameStartData.GameDifficulty = StartBriefingDifficulty;
                    StartBriefingThisMission = string.Empty;
                    briefingScreen.Show();
                    briefingScreen.RunBriefing();
                    return;
                }

                // With no preferred language set, the language panel comes first and
                // OnLanguageSelectEvent continues the routing from there.
                if (SystemSettings.Instance.PreferredLanguage == string.Empty)
                {
                    optionsMenu.ShowLanguagePanel();
                }
                else if(CheckChapterMenu())
                {
                    mainMenuScreen.GoToChapterMenu(true);
                }
                else
                {
                    mainMenuScreen.Show();
                }
            }
            else if (eventName == "StartAnimationEnd")
            {
                fader.SetActive(false);
            }
        }

        /// <summary>
        /// This is not a pure check. It returns true only when SpaceWolvesFirstTry is set, the
        /// FangsOfFenris campaign is unlocked and the chapter is not SpaceWolves. If the chapter
        /// already is SpaceWolves, it clears SpaceWolvesFirstTry and returns false, so later calls
        /// also return false.
        /// </summary>
        public bool CheckChapterMenu()
        {
            if (SystemSettings.Instance.SpaceWolvesFirstTry && MissionController.Instance.IsCampaignUnlocked("FangsOfFenris"))
            {
                if (SystemSettings.Instance.Chapter == UnitChapter.SpaceWolves)
                {
                    SystemSettings.Instance.SpaceWolvesFirstTry = false;
                }
                else
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Uses the same routing as the end of StartFirstScreen, after hiding the options menu that
        /// showed the language panel.
        /// </summary>
        public void OnLanguageSelectEvent()
        {
            optionsMenu.Hide();
            if (CheckChapterMenu())
            {
                mainMenuScreen.GoToChapterMenu(true);
            }
            else
            {
                mainMenuScreen.Show();
            }
        }

        public void GoToMainMenu()
        {
            mainMenuScreen.Show();
        }

        protected void OnDestroy()
        {
            Instance = null;
        }
    }
}
