using System;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem.Model.Phases
{
	/// <summary>
	/// Base of the model phases: fields are saved and restored by reflection, and a phase opens no
	/// view of its own unless it overrides DefaultActionViewType.
	/// </summary>
	[Serializable]
	public class BasePhase : IModelPhase, ISerializable
	{
		protected BasePhase(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Deserialize(this, info, context);
		}

		public BasePhase()
		{
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Serialize(this, info, context);
		}

		public virtual Type DefaultActionViewType
		{
			get { return null; }
		}
	}
}
