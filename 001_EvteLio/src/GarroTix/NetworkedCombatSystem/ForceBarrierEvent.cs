/*
 * Records that a unit raised a force barrier by keeping only the two ids. Unit and Barrier look
 * them up in the current SHModel each time they are read, so they show what the model holds at
 * that moment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A psychic barrier was raised by the unit.
	/// </summary>
	[Serializable]
	public class ForceBarrierEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;
		private int barrierId = -1;

		protected ForceBarrierEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public ForceBarrierEvent(SHUnit unit, ForceBarrier barrier)
		{
			unitId = unit.Id;
			barrierId = barrier.Id;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}

		public ForceBarrier Barrier
		{
			// The cast gives null when the id names a level object that is not a ForceBarrier.
			get { return SHModel.Instance.GetLevelObject(barrierId) as ForceBarrier; }
		}
	}
}
