/*
 * Holds a unit id with the new and previous overwatch and guard flags, all fixed at construction.
 * Unit resolves the id through SHModel on each read, and the four flags come back unchanged
 * through read-only getters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// The unit's overwatch or guard mode changed; the previous modes are kept beside the new ones.
	/// </summary>
	[Serializable]
	public class OverwatchModeSwitchedEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;
		private bool overwatch;
		private bool guard;
		private bool prevOverwatch;
		private bool prevGuard;

		protected OverwatchModeSwitchedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// The arguments come in this order: new overwatch, new guard, previous overwatch, previous
		/// guard. All four are bools, so swapping two of them swaps the reported modes without any
		/// error.
		/// </summary>
		public OverwatchModeSwitchedEvent(SHUnit unit, bool overwatch, bool guard, bool prevOverwatch, bool prevGuard)
		{
			unitId = unit.Id;
			this.overwatch = overwatch;
			this.guard = guard;
			this.prevOverwatch = prevOverwatch;
			this.prevGuard = prevGuard;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}

		public bool Overwatch
		{
			get { return overwatch; }
		}

		public bool Guard
		{
			get { return guard; }
		}

		public bool PrevOverwatch
		{
			get { return prevOverwatch; }
		}

		public bool PrevGuard
		{
			get { return prevGuard; }
		}
	}
}
