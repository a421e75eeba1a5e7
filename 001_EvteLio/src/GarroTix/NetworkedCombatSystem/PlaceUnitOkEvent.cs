/*
 * Result event for a placement during deployment. It keeps only the player and unit ids and two
 * flags. Player and Unit look the objects up again in the live combat state each time they are
 * read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A unit was placed (or the deploy step confirmed, with no unit); Finished tells that the player's placing is done.
	/// </summary>
	[Serializable]
	public class PlaceUnitOkEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int playerId = -1;
		/// <summary>
		/// Stays -1 when the two-argument constructor is used, so Unit returns null instead of
		/// asking SHModel for a unit.
		/// </summary>
		private int unitId = -1;
		private bool finished;
		private bool apToController;

		protected PlaceUnitOkEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public PlaceUnitOkEvent(Player player, bool finished)
		{
			playerId = player.Id;
			this.finished = finished;
		}

		/// <summary>
		/// Chains to the shorter constructor so the player id and finished flag are set the same
		/// way, then adds the unit id and the AP flag.
		/// </summary>
		public PlaceUnitOkEvent(Player player, SHUnit unit, bool finished, bool apToController)
			: this(player, finished)
		{
			unitId = unit.Id;
			this.apToController = apToController;
		}

		public Player Player
		{
			get { return Combat.PlayerManager.GetPlayerById(playerId); }
		}

		public SHUnit Unit
		{
			get { return unitId == -1 ? null : SHModel.Instance.GetUnit(unitId); }
		}

		public bool Finished
		{
			get { return finished; }
		}

		public bool APToController
		{
			get { return apToController; }
		}
	}
}
