/*
 * Pause menu shown during a game. Enabling it hides the in-game GUI, captures mouse events,
 * disables game controls, hides the notification panel and opens the options panel; disabling it
 * gives back the controls and the notifications. Buttons on the left swap which panel is active
 * through SwitchSelectedButton and SwitchSelectedPanel, and the selected left button also decides
 * what "YesButton" on the shared confirmation panel does: restart or quit. Saving first reads slot
 * info in a coroutine, which hides both side panels until InitGameSlots has rebuilt the slot rows
 * and the save panel is shown; clicking a save row saves at once and resumes. Senders are routed
 * by GameObject name or by string parameters passed through ForwardEvent.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.Model;
using EvteLio.Helpers;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI {
    public class IngameMenu : MonoBehaviour
    {
        private enum QuitState
        {
            DoesntMatter,
            FirstQuitter,
            LastQuitter
        }

        [SerializeField]
        MenuButton saveButton;
        [SerializeField]
        MenuButton loadButton;
        [SerializeField]
        MenuButton optionsButton;
        [SerializeField]
        MenuButton restartButton;
        [SerializeField]
        MenuButton quitButton;

        [SerializeField]
        GameObject optionsPanel;
        [SerializeField]
        GameObject savePanel;
        [SerializeField]
        GameObject loadPanel;
        [SerializeField]
        GameObject areYouSurePanel;

        [SerializeField]
        MenuButton saveGameOverwriteButton;
        [SerializeField]
        UIDraggablePanel saveGameSlotContainer;
        [SerializeField]
        GameObject saveSlotButtonPrefab;
        [SerializeField]
        UILabel saveEmptyLabel;

        [SerializeField]
        MenuButton loadGameButton;
        [SerializeField]
        UIDraggablePanel loadGameSlotContainer;
        [SerializeField]
        UILabel loadEmptyLabel;
        [SerializeField]
        UILabel areYouSureLabel;

        /// <summary>
        /// startsSelected on these two is swapped when the save flow opens and swapped back in
        /// OnDisable, so the options entry is the default key-navigation start.
        /// </summary>
        public UIButtonKeys Options;
        public UIButtonKeys Save;
        public GameObject Selector;
        /// <summary>
        /// Resume hands UICamera's selection to this object so that no menu widget stays selected.
        /// </summary>
        public GameObject EmptyObject;

        /// <summary>
        /// The one right-hand panel that is active; SwitchSelectedPanel hides it before activating
        /// another.
        /// </summary>
        private GameObject currentPanel;
        /// <summary>
        /// The left button that is shown as Selected; "YesButton" also reads it to choose between
        /// restart and quit.
        /// </summary>
        private MenuButton currentSelectedButton;
        private MenuButton saveCurrentSelectedSlot;
        private MenuButton loadCurrentSelectedSlot;
        private UIPanel notificationPanel;

        /// <summary>
        /// Hides the three content panels at start-up. The save button is made Inactive here once
        /// and is never set back to Active in this class.
        /// </summary>
        void Awake()
        {
            optionsPanel.SetActive(false);
            loadPanel.SetActive(false);
            savePanel.SetActive(false);

            // disable save on hard and impossible
            if(SHModel.Instance.CurrentGameDifficulty == GameDifficulty.Hard ||
                SHModel.Instance.CurrentGameDifficulty == GameDifficulty.Impossible)
            {
                saveButton.State = MenuButton.ButtonState.Inactive;
            }
        }

        void OnEnable()
        {
            IngameGUIManager.Instance.Hide(true);
            CaptureMouseEvents.EnableFor(gameObject);
            InputManager.Instance.DisableControls();

            // Looks up the notification panel once and caches it; it stays null if no notification
            // exists at the first enable.
            if (notificationPanel == null && IngameGUIManager.Instance.gameNotification != null)
            {
                notificationPanel = IngameGUIManager.Instance.gameNotification.GetComponent<UIPanel>();
            }

            if (notificationPanel != null)
            {
                notificationPanel.enabled = false;
            }

            //refresh current panel to the options

            SwitchSelectedButton(optionsButton);
            // The menu always opens on the options panel.
            SwitchSelectedPanel(optionsPanel);

            // Outside single player, save and load are made Inactive; nothing in this class turns
            // them back on.
            if (SHModel.Instance.CurrentGameType != GameType.Single)
            {
                loadButton.State = MenuButton.ButtonState.Inactive;
                saveButton.State = MenuButton.ButtonState.Inactive;
            }

            if (SHModel.Instance != null)
            {
                // Restart is only shown in single-player games.
                restartButton.gameObject.SetActive(SHModel.Instance.CurrentGameType == GameType.Single);
            }            
        }

        /// <summary>
        /// Rebuilds the save and load slot lists. Rows are shown for occupied slots first,
        /// then for free slots 8 to 10 that are marked as "create new".
        /// </summary>
        void InitGameSlots()
        {
            // The rows are about to be destroyed, so any remembered selection would point at dead
            // objects.
            loadCurrentSelectedSlot = null;
            saveCurrentSelectedSlot = null;

            // Both actions stay disabled until a slot row is clicked.
            loadGameButton.State = MenuButton.ButtonState.Inactive;
            saveGameOverwriteButton.State = MenuButton.ButtonState.Inactive;

            // Only single-player slots are listed.
            List<SaveSlot> slots = SaveGameController.Instance.GetSlots(GameType.Single);

            saveGameSlotContainer.transform.DestroyAllChildren();
            loadGameSlotContainer.transform.DestroyAllChildren();
            // Starts with 8, 9 and 10 as free; each occupied slot removes its id, and the ids left
            // get "create new" rows. For example, with saves in slots 6 and 9: one row for slot 9,
            // then rows for 8 and 10, so i ends at 3 in an array of size 2 + 3.
            HashSet<int> freeSlots = new HashSet<int>();
            // Sized for every occupied slot plus the three free slots, so each shown row fits.
            UIButtonKeys[] buttons = new UIButtonKeys[slots.Count + 3];
            freeSlots.Add(8);
            freeSlots.Add(9);
            freeSlots.Add(10);
            int i = 0;

            foreach (SaveSlot slot in slots)
            {
                if (slot.SlotId != 6) //only hack: only slots from 7 to 10 are seen in-game. so we just don't show Slot 6 and just mark it as occupied
                {
                    MenuButton saveButton = NGUITools.AddChild(saveGameSlotContainer.gameObject, saveSlotButtonPrefab).GetComponent<MenuButton>();
                    MenuButton loadButton = NGUITools.AddChild(loadGameSlotContainer.gameObject, saveSlotButtonPrefab).GetComponent<MenuButton>();

                    // Each row's slot id travels as a string parameter to OnSaveGameSlotClicked or
                    // OnLoadGameSlotClicked on this GameObject, where it is parsed back into an
                    // int.
                    saveButton.onReleasedEventHandler.FunctionName = "OnSaveGameSlotClicked";
                    // Only save rows get UIButtonKeys, so keyboard navigation covers only the save
                    // list.
                    buttons[i] = saveButton.gameObject.AddComponent<UIButtonKeys>();

                    loadButton.onReleasedEventHandler.FunctionName = "OnLoadGameSlotClicked";
                    loadButton.onReleasedEventHandler.Target = saveButton.onReleasedEventHandler.Target = gameObject;
                    loadButton.onReleasedEventHandler.Parameter = saveButton.onReleasedEventHandler.Parameter = string.Empty + slot.SlotId;

                    saveButton.Text = loadButton.Text = slot.LocalizedMissionName;
                    saveButton.SubText = loadButton.SubText = Localizer.GetText("MENU_TEXT_GEMESLOTS_LASTSAVED") + " " + slot.Timestamp.ToShortTimeString() + " " + slot.Timestamp.ToShortDateString();

                    // Rows are stacked 85 units apart downward, in the order they are built.
                    loadButton.transform.localPosition = saveButton.transform.localPosition = new Vector3(0, -85 * i, 0);

                    i++;

                    freeSlots.Remove(slot.SlotId);
                }
            }

            foreach (int freeSlot in freeSlots)
            {
                MenuButton saveButton = NGUITools.AddChild(saveGameSlotContainer.gameObject, saveSlotButtonPrefab).GetComponent<MenuButton>();
                MenuButton loadButton = NGUITools.AddChild(loadGameSlotContainer.gameObject, saveSlotButtonPrefab).GetComponent<MenuButton>();

                saveButton.onReleasedEventHandler.FunctionName = "OnSaveGameSlotClicked";
                buttons[i] = saveButton.gameObject.AddComponent<UIButtonKeys>();

                loadButton.onReleasedEventHandler.FunctionName = "OnLoadGameSlotClicked";
                loadButton.onReleasedEventHandler.Target = saveButton.onReleasedEventHandler.Target = gameObject;
                loadButton.onReleasedEventHandler.Parameter = saveButton.onReleasedEventHandler.Parameter = string.Empty + freeSlot;

                saveButton.Text = loadButton.Text = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_CREATENEW");
                saveButton.SubText = loadButton.SubText = string.Empty;

                loadButton.transform.localPosition = saveButton.transform.localPosition = new Vector3(0, -85 * i, 0);

                i++;
            }

            // Links the save rows for up and down navigation. At least three rows are always
            // built, one for each free or occupied slot from 8 to 10.
            buttons[0].startsSelected = true;
            buttons[0].selectOnDown = buttons[1];
            buttons[1].selectOnUp = buttons[0];
            buttons[1].selectOnDown = buttons[2];
            buttons[2].selectOnUp = buttons[1];
            // From the fourth row on, each row is chained to the one above it.
            for (int row = 3; row < i; row++)
            {
                buttons[row - 1].selectOnDown = buttons[row];
                buttons[row].selectOnUp = buttons[row - 1];
            }

        }

        /// <summary>
        /// Puts the previously selected left button back to Active and marks the new one Selected,
        /// so only one is Selected at a time.
        /// </summary>
        void SwitchSelectedButton(MenuButton newButton)
        {
            if (currentSelectedButton != null)
            {
                currentSelectedButton.State = MenuButton.ButtonState.Active;
            }

            currentSelectedButton = newButton;
            currentSelectedButton.State = MenuButton.ButtonState.Selected;
        }

        void SwitchSelectedPanel(GameObject newPanel)
        {
            if (currentPanel != null)
            {
                currentPanel.SetActive(false);
            }

            currentPanel = newPanel;
            currentPanel.SetActive(true);
        }

        /// <summary>
        /// Deactivating the menu runs OnDisable, which gives back controls and notifications before
        /// the in-game GUI is refreshed.
        /// </summary>
        void Resume()
        {
            UICamera.selectedObject = EmptyObject;
            this.Selector.SetActive(false);
            gameObject.SetActive(false);
            IngameGUIManager.Instance.UpdateGUI();
        }
        #region UI buttons callbacks

        /// <summary>
        /// Start callback for ReadSlotsInfo; hides both side panels while slot info is being read.
        /// </summary>
        void startLoadIngameMenu()
        {
            transform.FindChild("LeftPanel").gameObject.SetActive(false);
            transform.FindChild("RightPanel").gameObject.SetActive(false);
		}

        /// <summary>
        /// End callback for ReadSlotsInfo: shows the panels again, rebuilds the rows from the
        /// freshly read info, opens the save panel and scrolls the slot list back to its start.
        /// </summary>
        void endLoadIngameMenu()
        {
            transform.FindChild("LeftPanel").gameObject.SetActive(true);
            transform.FindChild("RightPanel").gameObject.SetActive(true);
			InitGameSlots();
            SwitchSelectedButton(saveButton);
            SwitchSelectedPanel(savePanel);

            saveGameSlotContainer.ResetPosition();
            //Dispose temporal slots 
            SaveGameController.Instance.DisposeTemporalSavesMission();
        }

        public void GoToQuitMenu()
        {
            SwitchSelectedButton(quitButton);
            SwitchSelectedPanel(areYouSurePanel);
        }


        /// <summary>
        /// Routes menu buttons by GameObject name. Unknown names are ignored.
        /// </summary>
        void OnButtonClicked(MonoBehaviour sender)
        {
            if (sender.name == "BackButton")
            {
                Resume();
            }
            else if (sender.name == "SaveButton")
            {
            
                Options.startsSelected = false;
                Save.startsSelected = true;
                // The save panel is shown only when the coroutine calls endLoadIngameMenu, not at
                // once.
                StartCoroutine(SaveGameController.Instance.ReadSlotsInfo(startLoadIngameMenu,endLoadIngameMenu));
            }
            else if (sender.name == "LoadButton")
            {
                UnityEngine.Debug.LogError("This button is never seen");
            }
            else if (sender.name == "OptionsButton")
            {
                SwitchSelectedButton(optionsButton);
                SwitchSelectedPanel(optionsPanel);
            }
            else if (sender.name == "QuitButton")
            {
                GoToQuitMenu();
            }
            else if (sender.name == "RestartButton")
            {
                SwitchSelectedButton(restartButton);
                SwitchSelectedPanel(areYouSurePanel);
            }
            else if (sender.name == "YesButton")
            {
                // The confirmation panel is shared, so the selected left button says what is being
                // confirmed; if it is neither restart nor quit, nothing happens.
                if (currentSelectedButton == restartButton)
                {

                    // The menu is deactivated first so OnDisable restores input before the restart
                    // or exit.
                    gameObject.SetActive(false);
                    GameManager.Restart();
                }
                else if (currentSelectedButton == quitButton)
                {
                    gameObject.SetActive(false);
                    GameManager.Exit(false);
                }
            }
        }

        /// <summary>
        /// "createNew" saves with slot id -1. "overwrite" and "load" read the slot id from the last
        /// clicked row, so a row must have been clicked first or the stored MenuButton is null.
        /// </summary>
        void OnSaveLoadGameButtonClick(ForwardEvent.SenderParameters parameters)
        {
            if (parameters.Parameter == "createNew")
            {
                SaveGameController.Instance.SaveGame(-1);
                Resume();
            }
            else if (parameters.Parameter == "overwrite")
            {
                int slotId = DataHelper.ParseInt(saveCurrentSelectedSlot.onReleasedEventHandler.Parameter);
                SaveGameController.Instance.SaveGame(slotId);
                Resume();
            }
            else if (parameters.Parameter == "load")
            {
                // The menu is closed before loading begins.
                gameObject.SetActive(false);
                int slotId = DataHelper.ParseInt(loadCurrentSelectedSlot.onReleasedEventHandler.Parameter);
                SaveGameController.Instance.LoadGame(slotId);
            }
        }

        /// <summary>
        /// Clicking a save row saves into that slot at once and closes the menu. For a "create new"
        /// row the parameter is the free slot id (8, 9 or 10), so the save lands in that slot.
        /// </summary>
        void OnSaveGameSlotClicked(ForwardEvent.SenderParameters parameters)
        {
            Debugger.Log(Debugger.ELogMode.SERVER, "OnSaveGameSlotClicked");
            if (saveCurrentSelectedSlot != null)
            {
                saveCurrentSelectedSlot.State = MenuButton.ButtonState.Active;
            }

            saveCurrentSelectedSlot = (MenuButton)parameters.Sender;
            saveCurrentSelectedSlot.State = MenuButton.ButtonState.Selected;
            saveGameOverwriteButton.State = MenuButton.ButtonState.Active;
            int slotId = DataHelper.ParseInt(saveCurrentSelectedSlot.onReleasedEventHandler.Parameter);
            SaveGameController.Instance.SaveGame(slotId);
            Resume();
        }

        /// <summary>
        /// Only remembers which load row was clicked; nothing is loaded until a "load" parameter
        /// arrives.
        /// </summary>
        void OnLoadGameSlotClicked(ForwardEvent.SenderParameters parameters)
        {
            if (loadCurrentSelectedSlot != null)
            {
                loadCurrentSelectedSlot.State = MenuButton.ButtonState.Active;
            }
            loadCurrentSelectedSlot = (MenuButton)parameters.Sender;

        }

        #endregion

        void OnDisable()
        {
            CaptureMouseEvents.Disable();
            InputManager.Instance.EnableControls();

            if (notificationPanel != null)
            {
                notificationPanel.enabled = true;
            }

            // Restores the default key-navigation start that the save flow switched.
            Options.startsSelected = true;
            Save.startsSelected = false;
        }
    }
}
