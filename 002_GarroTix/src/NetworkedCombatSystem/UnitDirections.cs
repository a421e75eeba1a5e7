using System;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// West is 0, South 1, East 2, North 3, and None 4.
	/// </summary>
	[Serializable]
	public enum UnitDirections
	{
		West, 
		South, 
		East,
		North,
		None
	}
}
