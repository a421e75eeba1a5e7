/*
 * Stores the unit and the level object by id and resolves them through SHModel on each read, so
 * the getters return the model's current objects. duringMovement tells whether the use happened as
 * part of a move.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A unit used a level object (a door), possibly on its way during a move.
	/// </summary>
	[Serializable]
	public class ObjectUsedEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;
		private int objectId = -1;
		private bool duringMovement;

		/// <summary>
		/// Restores the event through the base serialization constructor; no field is set here.
		/// </summary>
		protected ObjectUsedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public ObjectUsedEvent(SHUnit unit, LevelObject obj, bool duringMovement)
		{
			unitId = unit.Id;
			objectId = obj.Id;
			this.duringMovement = duringMovement;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}

		public LevelObject Object
		{
			get { return SHModel.Instance.GetLevelObject(objectId); }
		}

		public bool DuringMovement
		{
			get { return duringMovement; }
		}
	}
}
