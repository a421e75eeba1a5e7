using System;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A psychic barrier on a tile: it blocks movement and sight until the model clears it at the
	/// end of the turn.
	/// </summary>
	[Serializable]
	public class ForceBarrier : LevelObject, ISerializable
	{
		protected ForceBarrier(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public ForceBarrier()
		{
			BlockMovement = true;
			BlockLOS = true;
		}
	}
}
