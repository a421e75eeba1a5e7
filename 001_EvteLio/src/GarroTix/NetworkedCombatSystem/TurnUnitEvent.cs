/*
 * Result event for a unit turning on its tile. It records the unit id, the kind of turn and the
 * facing before the turn, so the new facing follows from DirectionBefore and TurnType; Unit is
 * looked up in SHModel on each read.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A unit turned on its tile by TurnType, starting from DirectionBefore.
	/// </summary>
	[Serializable]
	public class TurnUnitEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;
		private TurnType turnType;
		private UnitDirections directionBefore;

		protected TurnUnitEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public TurnUnitEvent(SHUnit unit, TurnType turnType, UnitDirections directionBefore)
		{
			unitId = unit.Id;
			this.turnType = turnType;
			this.directionBefore = directionBefore;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}

		public TurnType TurnType
		{
			get { return turnType; }
		}

		public UnitDirections DirectionBefore
		{
			get { return directionBefore; }
		}
	}
}
