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

		/// <summary>
		/// Icon of the interact button; empty for the default one.
		/// </summary>
		public virtual string GetIcon()
		{
			return string.Empty;
		}

		/// <summary>
		/// Tooltip of the interact button; empty for the default one.
		/// </summary>
		public virtual string GetLocalizedToolTip()
		{
			return string.Empty;
		}
	}
}
