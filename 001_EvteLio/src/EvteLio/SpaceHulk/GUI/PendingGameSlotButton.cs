/*
 * A menu button for a pending game slot. Its write-only properties push text straight into its
 * labels, with campaign and mission going into the inherited label and subLabel; slot and room ids
 * are kept as plain data.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class PendingGameSlotButton : MenuButton
	{
		[SerializeField]
		UILabel playerNameLabel;
		[SerializeField]
		UILabel modeLabel;
		[SerializeField]
		UILabel playersLabel;

		public string CampaignName { set { this.label.text = value; } }
		public string MissionName { set { this.subLabel.text = value; } }
		public string PlayerName { set { this.playerNameLabel.text = value; } }
		public string GameMode { set { this.modeLabel.text = value; } }
		public string PlayerCount { set { this.playersLabel.text = value; } }
		public int SlotId { get; set; }
		public int RoomId { get; set; }
	}
}
