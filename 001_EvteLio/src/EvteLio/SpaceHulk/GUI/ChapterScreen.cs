/*
 * Lets the player pick one of two chapters, stores the choice in SystemSettings.Chapter, and tells
 * ChaptersManager only when the choice actually changes. Show and ShowSingleDialog share Init.
 * Init shows the screen, clears SpaceWolvesFirstTry once that campaign is unlocked, and a frame
 * later relabels the back button as Back or as the debriefing Continue. The startsSelected flags
 * on the two buttons' key handlers are kept in step with the stored chapter, so keyboard focus
 * starts on it.
 */
using Game.Model;
using UnityEngine;
using System.Collections;
using EvteLio.Helpers;
using System.Collections.Generic;
using GarroTix.Core;
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem.Model;

namespace EvteLio.SpaceHulk.GUI
{
    public class ChapterScreen : GUIScreen
    {
        [SerializeField]
        private LanguageButton bloodAngelsButton = null;

        [SerializeField]
        private LanguageButton spaceWolvesButton = null;

        private UIButtonKeys bloodAngelsButtonKeys;

        private UIButtonKeys spaceWolvesButtonKeys;

        private void Init(bool singleDialog)
        {
            base.Show();
            // The flag is cleared only when it is still set and the campaign is unlocked.
            if (SystemSettings.Instance.SpaceWolvesFirstTry)
            if (MissionController.Instance.IsCampaignUnlocked("FangsOfFenris"))
            {
                SystemSettings.Instance.SpaceWolvesFirstTry = false;
            }
            // The label change runs one frame later, inside the coroutine.
            this.StartCoroutine(ChangeBackLabel(singleDialog));
        }

        private void SetActiveButton(bool bloodAngels)
        {
            if (bloodAngels)
            {
                bloodAngelsButton.IsActiveLanguage = true;
                spaceWolvesButton.IsActiveLanguage = false;
            }
            else
            {
                bloodAngelsButton.IsActiveLanguage = false;
                spaceWolvesButton.IsActiveLanguage = true;
            }
        }

        private IEnumerator ChangeBackLabel(bool singleDialog) 
        {
            // The button search waits one frame after Init before running.
            yield return null;
            MenuButton[] menuButtons = this.gameObject.GetComponentsInChildren<MenuButton>();
            foreach (MenuButton menuButton in menuButtons)
            {
                // Every MenuButton named "BackButton" under this object gets the new text.
                if (menuButton.name == "BackButton")
                {
                    if (!singleDialog)
                        menuButton.Text = Localizer.GetText("MENU_BUTTON_BACK");
                    else
                    {
                        menuButton.Text = Localizer.GetText("GAME_BUTTON_DEBRIEFING_CONTINUE");
                    }
                }
            }
        }

        public override void Show()
        {
            Init(false);
        }

        public void ShowSingleDialog(bool singleDialog)
        {
            Init(singleDialog);
        }

        /// <summary>
        /// Same unlock check Init uses, exposed statically so callers need no instance.
        /// </summary>
        public static bool SpaceWolvesChapterUnlocked()
        {
            return MissionController.Instance.IsCampaignUnlocked("FangsOfFenris");
        }

        void Start() 
        {
            bloodAngelsButtonKeys = bloodAngelsButton.gameObject.GetComponent<UIButtonKeys>();
            spaceWolvesButtonKeys = spaceWolvesButton.gameObject.GetComponent<UIButtonKeys>();

            // For any chapter other than BloodAngels, the initial selection moves to the Space
            // Wolves button; otherwise the existing startsSelected values are left as they are.
            if (SystemSettings.Instance.Chapter != UnitChapter.BloodAngels)
            {
                bloodAngelsButtonKeys.startsSelected = false;
                spaceWolvesButtonKeys.startsSelected = true;
            }
        }
        void OnEnable() 
        {
            // Runs on every enable of this component.
            bloodAngelsButton.InvertFontColors = true;
            spaceWolvesButton.InvertFontColors = true;
        }

        private void OnBackButtonClicked(MonoBehaviour sender)
        {
            GUIScreenManager.Instance.GotoPreviousState();
            // With no main menu screen instance, the controller is asked to go to the main menu;
            // otherwise the existing screen is shown only if it is inactive.
            if (MainMenuScreen.Instance == null)
            {
                MainMenuController.Instance.GoToMainMenu();
            }
            else
            {
                if (!MainMenuScreen.Instance.gameObject.activeSelf)
                    MainMenuScreen.Instance.Show();
            }
        }

        private void OnButtonClicked(ForwardEvent.SenderParameters param)
        {
            // The chapter is recorded before the click so that re-choosing the current chapter
            // does not call UpdateChapter.
            var chapter = SystemSettings.Instance.Chapter;

            if (param.Parameter == "BloodAngels")
            {
                SetActiveButton(true);
                SystemSettings.Instance.Chapter = UnitChapter.BloodAngels;
                spaceWolvesButtonKeys.startsSelected = false;
                bloodAngelsButtonKeys.startsSelected = true;
            }
            else if (param.Parameter == "SpaceWolves")
            {
                SetActiveButton(false);
                SystemSettings.Instance.Chapter = UnitChapter.SpaceWolves;
                bloodAngelsButtonKeys.startsSelected = false;
                spaceWolvesButtonKeys.startsSelected = true;
            }

            if (chapter != SystemSettings.Instance.Chapter)
            {
                ChaptersManager.Instance.UpdateChapter();
            }
        }
    }
}
