using UnityEngine;
using System;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// The first five values equal those of UnitDirections, so casts keep them. The diagonals are 5
	/// to 8.
	/// </summary>
	[Serializable]
	public enum UnitDirections8
	{
		West, 
		South, 
		East,
		North,
		None,
		SW,
		SE,
		NE,
		NW
	}
}
