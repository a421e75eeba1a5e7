/*
 * Lists single-player save slots as generated buttons and lets the player load or delete the
 * selected one. Each Show rebuilds the list: old buttons are destroyed, details are hidden, and
 * one button per slot is created, stacked GAP apart and chained for up and down key navigation.
 * Each button carries its slot id as a string in its release handler. Clicking a slot calls
 * OnSlotButtonClicked, which selects the button and fills the detail panel. The Start and Delete
 * buttons read the id back from currentSelectedButton.
 */
using Game.Model;
using System;
using UnityEngine;
using EvteLio.Helpers;
using System.Collections.Generic;
using System.Linq;
using GarroTix.Core;
using EvteLio.SpaceHulk.GUI;

namespace EvteLio.SpaceHulk.GUI
{
    public class LoadCampaign : GUIScreen
    {
        /// <summary>
        /// Vertical spacing between slot buttons, so the third slot (counter 2) sits at y = -170.
        /// </summary>
        private const int GAP = 85;

        [SerializeField]
        private CampaignScreen campaignScreen;

        [SerializeField]
        private UIDraggablePanel scrollingPanel;

        [SerializeField]
        private UIDraggablePanel slotList;

        [SerializeField]
        private GameObject emptyListPanel = null;

        [SerializeField]
        private GameObject slotDetailsPanel = null;

        [SerializeField]
        private UILabel missionLabel = null;

        [SerializeField]
        private UILabel difficultyLabel = null;

        [SerializeField]
        private UILabel dateLabel = null;

        private UILabel headerLabel;

        private UILabel subHeaderLabel;

        [SerializeField]
        private GameObject slotButtonPrefab;

        /// <summary>
        /// Shared with every FocusToMeOnBack added to the slot buttons; its FocusOnBack is cleared
        /// when there are no slots.
        /// </summary>
        public GoBack PsCircle;

        private MenuButton currentSelectedButton;

        protected override void OnAwake()
        {
            slotDetailsPanel.SetActive(false);
        }

        protected override void OnShowHandler()
        {
            RefreshSlots();
        }

        private void RefreshSlots()
        {
            slotList.transform.DestroyAllChildren();
            slotDetailsPanel.SetActive(false);
            // Selection is dropped on every rebuild, because the old buttons are destroyed.
            currentSelectedButton = null;
            // Only Single game type slots are listed.
            List<SaveSlot> slots = SaveGameController.Instance.GetSlots(GameType.Single);

            if (slots.Count > 0)
            {
                emptyListPanel.SetActive(false);
            }
            else
            {
                emptyListPanel.SetActive(true);
                if (PsCircle.FocusOnBack != null)
                    PsCircle.FocusOnBack.Clear();
            }

            UIButtonKeys thisButton = null;
            UIButtonKeys prevButton = null;
            FocusToMeOnBack thisFocus = null;
            int counter = 0;
            foreach (SaveSlot slot in slots)
            {
                MenuButton button = NGUITools.AddChild(slotList.gameObject, slotButtonPrefab).GetComponent<MenuButton>();

                prevButton = thisButton;
                thisButton = button.gameObject.AddComponent<UIButtonKeys>();
                // Each new button links up to the previous one and the previous one links down to
                // it; the first button starts selected, and the last has no down link.
                if (prevButton != null)
                {
                    prevButton.selectOnDown = thisButton;
                    thisButton.selectOnUp = prevButton;
                }
                else
                {
                    thisButton.startsSelected = true;
                }

                thisFocus = button.gameObject.AddComponent<FocusToMeOnBack>();
                thisFocus.PsCircle = PsCircle;

                // Releasing a button calls OnSlotButtonClicked on this object with the slot id as
                // a string parameter.
                button.onReleasedEventHandler.FunctionName = "OnSlotButtonClicked";
                button.onReleasedEventHandler.Target = this.gameObject;
                button.onReleasedEventHandler.Parameter = slot.SlotId.ToString();
                button.Text = slot.LocalizedMissionName;
                // The subtext is the localized "last saved" text followed by the save time and
                // date.
                button.SubText = Localizer.GetText("MENU_TEXT_GEMESLOTS_LASTSAVED") + " " + slot.Timestamp.ToShortTimeString() + " " + slot.Timestamp.ToShortDateString();

                button.transform.localPosition = new Vector3(0f, (float)(-GAP * counter), 0f);
                counter++;
            }
        }

        protected override void OnTransitionInFinishHandler()
        {
            // The scroll list is reset once the transition in has finished.
            slotList.ResetPosition();
        }

        private void SwitchSelectedButton(MenuButton newButton)
        {
            if (currentSelectedButton != null)
            {
                currentSelectedButton.State = MenuButton.ButtonState.Active;
            }
            currentSelectedButton = newButton;
            currentSelectedButton.State = MenuButton.ButtonState.Selected;
        }

        public void OnButtonClicked(MonoBehaviour sender)
        {
            if (sender.name == "StartSlotButton")
            {
                // The slot id is parsed back from the selected button's handler parameter.
                SaveGameController.Instance.LoadGame(DataHelper.ParseInt(currentSelectedButton.onReleasedEventHandler.Parameter));
            }
            else if (sender.name == "DeleteSlotButton")
            {
                SaveGameController.Instance.DeleteSlot(DataHelper.ParseInt(currentSelectedButton.onReleasedEventHandler.Parameter));
                // Rebuilding after a delete also clears the selection and hides the details.
                this.RefreshSlots();
            }
            
        }

        private void OnSlotButtonClicked(ForwardEvent.SenderParameters parameters)
        {
            this.SwitchSelectedButton(parameters.Sender as MenuButton);
            SaveSlot selectedSlot = SaveGameController.Instance.GetSlot(DataHelper.ParseInt(parameters.Parameter));
            missionLabel.text = selectedSlot.LocalizedMissionName;
            dateLabel.text = selectedSlot.Timestamp.ToShortTimeString() + " " + selectedSlot.Timestamp.ToShortDateString();
            // A difficulty outside these four leaves the label's previous text.
            switch (selectedSlot.GameDifficulty)
            {
                case GameDifficulty.Easy:
                    difficultyLabel.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_EASY");
                    break;
                case GameDifficulty.Normal:
                    difficultyLabel.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_NORMAL");
                    break;
                case GameDifficulty.Hard:
                    difficultyLabel.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_HARD");
                    break;
                case GameDifficulty.Impossible:
                    difficultyLabel.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_DIFFICULTY_IMPOSSIBLE");
                    break;
            }
            slotDetailsPanel.SetActive(true);

            // The header labels are looked up under the detail panel once and then cached.
            if (headerLabel == null)
            {
                headerLabel = slotDetailsPanel.transform.FindChild("Header").GetComponent<UILabel>();
            }

            if (subHeaderLabel == null)
            {
                subHeaderLabel = slotDetailsPanel.transform.FindChild("Label").GetComponent<UILabel>();
            }

            headerLabel.text = Localizer.GetText("MENU_TEXT_CAMPAIGN_LOAD_LOADGAME");
            subHeaderLabel.text = string.Empty;
        }
    }
}
