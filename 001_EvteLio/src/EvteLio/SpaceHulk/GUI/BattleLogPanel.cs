/*
 * A scroll-view panel that shows either the combat model's game log or a list of chat lines,
 * chosen by an integer mode. It records itself as the static Instance on awake and clears that on
 * destroy. On start it switches to log mode unless the combat type is Simulation, where it only
 * logs an error. UpdateLog and ClearChat redraw the scroll view only when their own mode is the
 * one on screen.
 */
using System.Collections.Generic;

using EvteLio.SpaceHulk.CameraSystem;

using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class BattleLogPanel : Panel
    {
        public static BattleLogPanel Instance { get; private set; }

        public enum PlayerColors
        {
            Me, Opponent
        }

        [SerializeField]
        ScrollView scrollView = null;

        [SerializeField]
        GameObject scrollUp, scrollDown, frame, frameSeperator;

        [SerializeField]
        IngameMenu optionsPanel = null;

        public bool MustActivate = false;

        /// <summary>
        /// Mode 0 shows chatlines and mode 1 shows the game log; no other value is set here.
        /// </summary>
        int currentMode = 0;

        string playerColorMe = "[6CffB7]";
        string playerColorOpponent = "[870000]";
        List<string> chatlines = new List<string>();

        protected override void OnAwake()
        {
            Instance = this;
        }

        protected override void OnStart()
        {
            if (GarroTix.NetworkedCombatSystem.Combat.CombatType != GarroTix.NetworkedCombatSystem.CombatTypes.Simulation)
            {
                SetModeToLog();
            }
            else
            {
                Debug.LogError("That's never be happen!");
            }
        }

        private void SetModeToLog()
        {
            currentMode = 1;
            scrollView.SetLines(GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.GameLog);
            // Scrolling resets to the first line only when log mode is entered; UpdateLog keeps
            // the current scroll position.
            scrollView.LineIndex = 0;
            scrollView.Redraw();
        }

        public void UpdateLog()
        {
            if (currentMode == 1)
            {
                scrollView.SetLines(GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.GameLog);
                scrollView.Redraw();
            }
        }

        public void ClearChat()
        {
            // The list is emptied in either mode, but the view is refreshed only when chat is the
            // mode on screen.
            chatlines.Clear();
            if (currentMode == 0)
            {
                scrollView.SetLines(chatlines);
                scrollView.Redraw();
            }
        }

        protected void OnDestroy()
        {
            Instance = null;
        }
    }
}
