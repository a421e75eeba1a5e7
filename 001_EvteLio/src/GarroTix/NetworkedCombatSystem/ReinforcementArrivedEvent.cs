/*
 * Result event that carries only the id of the arrived reinforcement squad; SquadId hands back
 * that raw int, with no lookup in the model.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A reinforcement squad arrived.
	/// </summary>
	[Serializable]
	public class ReinforcementArrivedEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int squadId;

		protected ReinforcementArrivedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public ReinforcementArrivedEvent(int squadId)
		{
			this.squadId = squadId;
		}

		public int SquadId
		{
			get { return squadId; }
		}
	}
}
