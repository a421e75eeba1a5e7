namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Ids of the weapon kits in Data/WeaponKits; a kit's Id is the name of its value.
	/// </summary>
	public enum WeaponKitID
	{
		StormBolter,
		AssaultCannon,
		HeavyFlamer,
		PowerFist,
		ChainFist,
		PowerSword,
		ThunderHammer,
		LightningClaws,
		WolfClaws,
		WolfClaw,
		ForceAxe,
		FrostAxe,
		CAT,
		Chalice,
		VitalComponent
	}
}
