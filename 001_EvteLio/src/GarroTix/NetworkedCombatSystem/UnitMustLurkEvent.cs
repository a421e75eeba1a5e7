using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A blip set into an entry zone near the marines has to stay in its lurk place.
	/// </summary>
	[Serializable]
	public class UnitMustLurkEvent : BaseEvent, IResultEvent, ISerializable
	{
		protected UnitMustLurkEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public UnitMustLurkEvent()
		{
		}
	}
}
