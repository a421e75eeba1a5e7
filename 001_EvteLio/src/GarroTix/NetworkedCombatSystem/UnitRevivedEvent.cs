/*
 * Result event for a unit coming back into play; it stores only the unit's id, and Unit fetches
 * the unit from SHModel each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A unit came back into play.
	/// </summary>
	[Serializable]
	public class UnitRevivedEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;

		protected UnitRevivedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public UnitRevivedEvent(SHUnit unit)
		{
			unitId = unit.Id;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}
	}
}
