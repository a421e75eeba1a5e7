using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A unit became the current unit; Manually is set when the player picked it.
	/// </summary>
	[Serializable]
	public class UnitSelectedEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;
		private bool manually;
		private bool selected;

		protected UnitSelectedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public UnitSelectedEvent(SHUnit unit, bool manually, bool selected)
		{
			unitId = unit.Id;
			this.manually = manually;
			this.selected = selected;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}

		public bool Manually
		{
			get { return manually; }
		}
	}
}
