namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// The marines' chapter; level squads and the settings name it by value name.
	/// </summary>
	public enum UnitChapter
	{
		BloodAngels,
		SpaceWolves
	}
}
