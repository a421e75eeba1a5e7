using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// The unit's facing changed without a turn action; the view shows the new facing.
	/// </summary>
	[Serializable]
	public class SimpleTurnUnitEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;

		protected SimpleTurnUnitEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public SimpleTurnUnitEvent(SHUnit unit)
		{
			unitId = unit.Id;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}
	}
}
