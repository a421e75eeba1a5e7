/*
 * Singleton that keeps a stack of screen sets: each history entry lists the GUIScreens visible in
 * one menu state, and the last entry is the current one. Screens add and remove themselves from
 * the current entry in Show and Hide. CreateNewState pushes a copy, and GotoPreviousState pops an
 * entry and works out which screens to hide and show. The class also counts running transitions,
 * turns InputPreventer on while any run, and supplies default transition clips to GUIScreen.Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace EvteLio.SpaceHulk.GUI
{
    public class GUIScreenManager : MonoBehaviour
    {
        [SerializeField]
        private MainMenuScreen mainMenuScreen;
        /// <summary>
        /// Awake seeds one empty entry. Most members index history[Count - 1] and expect at least
        /// one entry.
        /// </summary>
        private List<List<GUIScreen>> history;
        [SerializeField]
        private UIRoot _uiRoot;

        [SerializeField]
        private AnimationClip defaultTransitionInAnimation;
        [SerializeField]
        private AnimationClip defaultTransitionOutAnimation;

        private int inTransition = 0;

        /// <summary>
        /// Instance is set here so that GUIScreen.Init can reach the manager when it needs a
        /// default clip.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            history = new List<List<GUIScreen>>();
            history.Add(new List<GUIScreen>());
        }

        private void Start()
        {
            // Passing true includes inactive children, whose Awake has not run, so every screen
            // under the root is initialised and left Out.
            GUIScreen[] screenArray = UIRoot.GetComponentsInChildren<GUIScreen>(true);
            foreach (GUIScreen screen in screenArray)
            {
                screen.Init();
            }
        }

        public static GUIScreenManager Instance { get; private set; }

        public static UIRoot UIRoot
        {
            get { return Instance._uiRoot; }
        }

        public AnimationClip DefaultTransitionInAnimation
        {
            get
            {
                return defaultTransitionInAnimation;
            }
        }

        public AnimationClip DefaultTransitionOutAnimation
        {
            get
            {
                return defaultTransitionOutAnimation;
            }
        }

        /// <summary>
        /// Only the edges matter: reaching 1 blocks input and reaching 0 unblocks it. For example,
        /// 0→1 enables, 1→2 leaves it, 2→1 enables again with no change, and 1→0 disables. A
        /// negative count is logged.
        /// </summary>
        public int InTransition
        {
            get {
                return inTransition;
            }
            set {
                inTransition = value; 
                if (inTransition == 1)
                {
                    InputPreventer.Enabled = true;
                }
                else if (inTransition == 0)
                {
                    InputPreventer.Enabled = false;
                }
                if (inTransition < 0)
                {
                    Debug.LogError("More transitions ended that where ever started!");
                }
            }
        }

        public int ScreensCount {
            get {
                return history[history.Count - 1].Count;
            }
        }

        /// <summary>
        /// Pops the current entry; if none is left, a new bottom entry holding only mainMenuScreen
        /// is pushed. Screens in both entries are not hidden, and Show does nothing for screens
        /// that are not Out. Hide removes from the new top, which does not hold the screen, so
        /// history is unchanged.
        /// </summary>
        public void GotoPreviousState()
        {
            List<GUIScreen> screensToRemove = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            List<GUIScreen> screensToAdd;
            if (history.Count > 0)
            {
                screensToAdd = history[history.Count - 1];
            }
            else
            {
                screensToAdd = new List<GUIScreen>();
                history.Add(screensToAdd);
                screensToAdd.Add(mainMenuScreen);
            }

            foreach (GUIScreen screen in screensToRemove)
            {
                if (!screensToAdd.Contains(screen))
                {
                    screen.Hide();
                }
            }

            foreach (GUIScreen screen in screensToAdd)
            {
                screen.Show();
            }
        }

        /// <summary>
        /// A shallow copy: the new entry starts with the same screens, and later Show and Hide
        /// calls change only it, keeping the previous entry for GotoPreviousState.
        /// </summary>
        public void CreateNewState()
        {
            List<GUIScreen> screensToAdd = new List<GUIScreen>(history[history.Count - 1]);
            history.Add(screensToAdd);
        }

        public void ClearAllScreens(bool createNewState)
        {
            // With a new state, the copy is what gets cleared, so a later GotoPreviousState shows
            // the earlier screens again; without one, the current entry itself is emptied.
            if (createNewState)
            {
                CreateNewState();
            }
             
            // Hide removes each screen that is In from this list; a screen still in a transition
            // ignores Hide and stays listed.
            foreach (GUIScreen screen in new List<GUIScreen>(history[history.Count - 1]))
            {
                screen.Hide();
            }
        }

        /// <summary>
        /// Drops the entries from index arrayLimit upward without hiding their screens; for
        /// example, a limit of 1 keeps only the bottom entry.
        /// </summary>
        public void RemoveGUIScreensOverArrayPosition(int arrayLimit) {

            while (history.Count > arrayLimit) {
                history.RemoveAt(history.Count - 1);
            }
        }

        /// <summary>
        /// A screen appears at most once per entry, so repeated Show paths do not add it twice.
        /// </summary>
        public void AddScreenToState(GUIScreen screen)
        {
            if (!history[history.Count - 1].Contains(screen))
            {
                history[history.Count - 1].Add(screen);
            }
        }

        public void RemoveScreenToState(GUIScreen screen)
        {
            if (history[history.Count - 1].Contains(screen))
            {
                history[history.Count - 1].Remove(screen);
            }
        }
        protected void OnDestroy()
        {
            Instance = null;
        }
    }
}
