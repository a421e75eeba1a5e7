namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// Unit types of the catalogue Data/Units; level XML names them in unitID and ObjectId.
	/// </summary>
	public enum UnitSHID
	{
		SergeantStormBolter,
		MarineStormBolter,
		MarineAssaultCannon,
		MarineHeavyFlamer,
		MarineChainFist,
		MarineThunderHammer,
		MarineLightningClaws,
		MarineWolfClaws,
		SergeantPowerSword,
		Librarian,
		FrostAxeMarine,
		Genestealer,
		Broodlord,
		Blip,
		DeadSpaceMarine,
		ServoSkullBundle,
		CAT,
		Sample,
		Chalice,
		VitalComponent
	}
}
