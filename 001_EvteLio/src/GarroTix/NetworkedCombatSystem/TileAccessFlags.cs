using System;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// What SHTileModel.IsAccessible and IsBlockedForLoS test besides walls; None tests walls only.
	/// </summary>
	[Flags]
	public enum TileAccessFlags
	{
		None = 0,
		TestUnits = 1,
		TestObjects = 2,
		TestDoors = 4,
		TestFlame = 8
	}
}
