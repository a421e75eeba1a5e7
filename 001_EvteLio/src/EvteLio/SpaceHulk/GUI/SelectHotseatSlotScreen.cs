/*
 * Lists saved hotseat games in fixed slot buttons and lets the player create, resume or delete
 * one. SetMode resets every slot to empty, then marks the slots that have P2P saves as running.
 * Clicking a slot selects it and opens either the new-game panel or the existing-game panel, and
 * the Play and Delete buttons act on the selected slot. The static SlotNum holds the chosen slot
 * number, with -1 meaning none.
 */
using Game.Model;
using GarroTix.Core;
using System.Collections.Generic;

using UnityEngine;


namespace EvteLio.SpaceHulk.GUI
{
	public class SelectHotseatSlotScreen : GUIScreen
	{
		[SerializeField]
		private List<NetworkSlotButton> slots;
		[SerializeField]
		private GameObject middlePanelExisting;
		[SerializeField]
		private GameObject middlePanelNewHotseat;
		[SerializeField]
		private UILabel existingGameSlotLabel;
		public GoBack GoBackComponent;
		private GUIScreen currentScreen;
		private NetworkSlotButton currentSelectedButton;
		public static int SlotNum = -1;
		private bool inputState;
		
		private void Start()
		{
			middlePanelExisting.SetActive(false);
			middlePanelNewHotseat.SetActive(false);
			ScreenReferences.Instance.MPCampaignScreen.Hide();
		}

		private void SwitchSelectedButton(NetworkSlotButton newButton)
		{
			// Only one slot is Selected at a time, so the previous one is set back to Active
			// first.
			if (currentSelectedButton != null)
			{
				currentSelectedButton.State = MenuButton.ButtonState.Active;
			}

			currentSelectedButton = newButton;
			currentSelectedButton.State = MenuButton.ButtonState.Selected;
		}

		private void ClearSelectedButton()
		{
			if (currentSelectedButton != null)
			{
				currentSelectedButton.State = MenuButton.ButtonState.Active;
				currentSelectedButton = null;
			}
		}

		public override void Show()
		{
			base.Show();
			ScreenReferences.Instance.MainMenuScreen.hotseatButton.State = MenuButton.ButtonState.Selected;
		}

		public override void Hide()
		{
			base.Hide();

			// The hotseat menu button, Selected while the screen is shown, is reset to Active.
			ScreenReferences.Instance.MainMenuScreen.hotseatButton.State = MenuButton.ButtonState.Active;
		}

		public bool InputState { get { return inputState; } }

		public void SetMode()
		{
			middlePanelExisting.SetActive(false);
			middlePanelNewHotseat.SetActive(false);

			ClearSelectedButton();

			//first we reset existing buttons
			foreach (var slot in this.slots)
			{
				slot.SlotDisplayState = NetworkSlotButton.SlotDisplayStates.Empty;
				slot.SetHintText(string.Empty);
			}

			//then populate the running ones
			var runningSave = SaveGameController.Instance.GetSlots(GameType.P2P);
			foreach (var save in runningSave)
			{
				// Save SlotIds are 1-based: SlotId 1 uses slots[0] and SlotId 3 uses slots[2].
				NetworkSlotButton currentSlotButton = this.slots[save.SlotId - 1];
				currentSlotButton.SlotDisplayState = NetworkSlotButton.SlotDisplayStates.Running;
				currentSlotButton.MissionName = save.LocalizedMissionName;
				currentSlotButton.LastActivity = save.Timestamp.ToShortDateString();
				currentSlotButton.OtherName = Localizer.GetText("MENU_TEXT_MP_HOTSEAT");
				currentSlotButton.SetHintText(Localizer.GetText("MENU_TEXT_MP_HOTSEAT_SELECTGAME_HINT"));

				// On iPhone, the generic hint set just above is replaced with the iOS wording.
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					currentSlotButton.SetHintText(Localizer.GetText("MENU_TEXT_MP_IOS_HOTSEAT_SELECTGAME_HINT"));
				}
			}
		}

		public void OnButtonClicked(MonoBehaviour sender)
		{
			if (sender.name == "BackButton")
			{
				// Back clears the chosen slot before returning to the previous GUI state.
				SlotNum = -1;
				GUIScreenManager.Instance.GotoPreviousState();
			}
			else if (sender.name == "CreateHotseatButton")
			{
				// A new GUI state is recorded, then the mission selection opens in hotseat mode
				// with the MP campaign screen shown and the main menu hidden.
				Hide();
				GUIScreenManager.Instance.CreateNewState();
				ScreenReferences.Instance.CampaignScreen.MPModeType = CampaignScreen.MPMode.Hotseat;	
				ScreenReferences.Instance.CampaignScreen.ShowMissionSelection();
				ScreenReferences.Instance.MPCampaignScreen.Show();
				ScreenReferences.Instance.MainMenuScreen.Hide();
			}
			else if (sender.name.StartsWith("Slot"))
			{
				// If the top entry of the back-focus stack points at a slot, that entry is popped
				// before the new slot is selected.
				var conection = (Conection)GoBackComponent.FocusOnBack.Peek();
				if (conection.focus.name.StartsWith("Slot"))
				{
					GoBackComponent.FocusOnBack.Pop();
				}
				
				middlePanelExisting.SetActive(false);
				middlePanelNewHotseat.SetActive(false);

				this.SwitchSelectedButton((NetworkSlotButton)sender);

				// "Slot1"
				int slotNum = DataHelper.ParseInt(sender.name.Substring(4, 1));
				// Only one character after the four-letter Slot prefix is read, so Slot3 gives 3.
				SlotNum = slotNum;
				// An empty slot opens the new-game panel. A running slot fills the label with its
				// mission and its last activity time and date from the save.
				if (this.currentSelectedButton.SlotDisplayState == NetworkSlotButton.SlotDisplayStates.Empty)
				{
					middlePanelNewHotseat.SetActive(true);
				}
				else
				{
					SaveSlot slot = SaveGameController.Instance.GetSlot(slotNum);
					this.existingGameSlotLabel.text = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_MISSION") + ": " + slot.LocalizedMissionName + "\n";
					this.existingGameSlotLabel.text += "\n" + Localizer.GetText("MENU_TEXT_MP_HOTSEAT_LASTACTIVITY") + ": " + slot.Timestamp.ToShortTimeString() + " " + slot.Timestamp.ToShortDateString();
					middlePanelExisting.SetActive(true);
				}
			}
			else if (sender.name == "PlaySelectedSlotButton")
			{
				// The slot number is read from the selected button's name, because the sender here
				// is the Play button.
				int numSlot = DataHelper.ParseInt(currentSelectedButton.name.Substring(4, 1));
				SlotNum = numSlot;
				SaveGameController.Instance.LoadGame(numSlot);
			}
			else if (sender.name == "DeleteSelectedSlotButton")
			{
				SlotNum = -1;
				int numSlot = DataHelper.ParseInt(currentSelectedButton.name.Substring(4, 1));
				// After the deletion, SetMode rebuilds every slot, clears the selection and hides
				// both middle panels.
				SaveGameController.Instance.DeleteSlot(numSlot);
				SetMode();
			}
		}
	}
}
