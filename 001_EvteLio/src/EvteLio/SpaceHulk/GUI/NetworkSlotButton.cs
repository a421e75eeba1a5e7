/*
 * Extends the menu button for a multiplayer slot. TurnState shows the icon only on YourTurn.
 * SlotDisplayState fills the main label and the three parts of the status line from localized
 * text. OtherName and LastActivity each replace one part and rebuild the line. Setting Empty or
 * Finished also resets TurnState to Empty.
 */
using Game.Model;
using UnityEngine;
using EvteLio.SpaceHulk;

namespace EvteLio.SpaceHulk.GUI
{
	public class NetworkSlotButton : MenuButton
	{
		public enum ButtonStates
		{
			Active,
			Selected
		}

		public enum TurnStates
		{
			Empty,
			YourTurn,
			OtherTurn
		}

		public enum SlotDisplayStates
		{
			Empty,
			Pending,
			Running,
			Finished
		}

		[SerializeField] UILabel statusLabel;

		string opponentName = string.Empty;
		string timeStamp = string.Empty;
		string status = string.Empty;

		/// <summary>
		/// Builds the line as "name, time - status"; for example, the parts X, Y and Z give "X, Y -
		/// Z".
		/// </summary>
		void UpdateStatusText()
		{
			statusLabel.text = opponentName + ", " + timeStamp + " - " + status;
		}
		
		TurnStates _turnState = TurnStates.Empty;
		
		public TurnStates TurnState
		{
			get { return _turnState; }
			set {
				if(value == TurnStates.Empty)
				{
					icon.enabled = false;
				}
				else if(value == TurnStates.YourTurn)
				{
					icon.enabled = true;
				}
				else if(value == TurnStates.OtherTurn)
				{
					icon.enabled = false;
				}

				_turnState = value;
			}
		}
		
		SlotDisplayStates _slotDisplayState = SlotDisplayStates.Empty;

		public SlotDisplayStates SlotDisplayState
		{
			get { return _slotDisplayState; }
			// Pending, Running and Finished only store the parts without rewriting statusLabel, so
			// the line shows once OtherName or LastActivity is set. Empty clears statusLabel
			// directly.
			set {
				if(value == SlotDisplayStates.Empty)
				{
					TurnState = TurnStates.Empty;
					label.text = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_CREATENEW");
					statusLabel.text = string.Empty;
				}
				else if(value == SlotDisplayStates.Pending)
				{
					label.text = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_RANDOMORNAME");
					opponentName = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_RANDOMORNAME");
					timeStamp = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_TIMESTAMP");
					status = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_PENDINGACCEPT");
				}
				else if(value == SlotDisplayStates.Running)
				{
					label.text = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_MISSIONNAME");
					opponentName = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_OPPONENTNAME");
					timeStamp = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_TIMESTAMP");
					status = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_RUNNING");
				}
				else if(value == SlotDisplayStates.Finished)
				{
					TurnState = TurnStates.Empty;
					label.text = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_MISSIONNAME");
					opponentName = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_OPPONENTNAME");
					timeStamp = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_TIMESTAMP");
					status = Localizer.GetText("MENU_TEXT_MP_HOTSEAT_FINISHED");
				}
				
				_slotDisplayState = value;
			}
		}

		public string MissionName
		{
			set { label.text = value; }
		}		
	
		public string OtherName
		{
			set {
				opponentName = value;
				UpdateStatusText();
			}
		}
		
		public string LastActivity
		{
			set {
				timeStamp = value;
				UpdateStatusText();
			}
		}

		/// <summary>
		/// This is a plain identifier with no behaviour in this class, and it defaults to 0.
		/// </summary>
		public int SlotId
		{
			get;
			set;
		}
	}
}
