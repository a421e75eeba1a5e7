using System;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Logic of a unit that others interact with; the unit type's Interact stat names the
	/// subclass in this namespace.
	/// </summary>
	[Serializable]
	public abstract class InteractiveObject
	{
		/// <summary>
		/// AP the interacting unit pays.
		/// </summary>
		public abstract int GetCost();

		public abstract void Interact(SHUnit objectUnit);
	}
}
