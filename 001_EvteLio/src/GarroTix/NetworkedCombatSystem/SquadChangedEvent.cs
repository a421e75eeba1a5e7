/*
 * Result event naming the deployed squad by its int id alone; SquadId returns that id as it was
 * given, and readers resolve the squad themselves.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// The squad being deployed changed.
	/// </summary>
	[Serializable]
	public class SquadChangedEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int squadId;

		protected SquadChangedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public SquadChangedEvent(int squadId)
		{
			this.squadId = squadId;
		}

		public int SquadId
		{
			get { return squadId; }
		}
	}
}
