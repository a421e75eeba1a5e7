/*
 * Result event holding two counts set at construction and only read afterwards: units that woke
 * and units that woke attacking. No unit ids are kept, so readers learn numbers only.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Dormant units woke up, some of them attacking.
	/// </summary>
	[Serializable]
	public class UnitsAwakenedEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int awoken;
		private int awokenAttacking;

		protected UnitsAwakenedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public UnitsAwakenedEvent(int awoken, int awokenAttacking)
		{
			this.awoken = awoken;
			this.awokenAttacking = awokenAttacking;
		}

		public int Awoken
		{
			get { return awoken; }
		}

		public int AwokenAttacking
		{
			get { return awokenAttacking; }
		}
	}
}
