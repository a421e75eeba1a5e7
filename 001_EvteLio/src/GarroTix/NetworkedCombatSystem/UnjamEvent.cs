/*
 * Result event for clearing a jammed weapon. It saves the unit id and the weapon's string id, and
 * Weapon finds the item again by that id on the unit looked up from SHModel.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A jammed weapon of the unit was cleared.
	/// </summary>
	[Serializable]
	public class UnjamEvent : BaseEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;
		private string weaponId;

		protected UnjamEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public UnjamEvent(SHUnit unit, SHWeapon weapon)
		{
			unitId = unit.Id;
			weaponId = weapon.Id;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}

		/// <summary>
		/// Gives null when the unit's item with that id is not an SHWeapon.
		/// </summary>
		public SHWeapon Weapon
		{
			get { return Unit.GetItem(weaponId) as SHWeapon; }
		}
	}
}
