namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// Class of a unit type; Object units are board objects such as a skull or a sample.
	/// </summary>
	public enum UnitClassID
	{
		SpaceMarine,
		Terminator,
		ClawsMarine,
		FlamerMarine,
		Librarian,
		Genestealer,
		Broodlord,
		Blip,
		Object
	}
}
