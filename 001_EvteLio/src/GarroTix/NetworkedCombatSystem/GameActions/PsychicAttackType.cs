namespace GarroTix.NetworkedCombatSystem.GameActions
{
	/// <summary>
	/// How a psychic attack picks its victims: one target or an area. Concentrated is the one-target
	/// attack under the name the psychic storm's view gives it.
	/// </summary>
	public enum PsychicAttackType
	{
		Target,
		Area,
		Concentrated = Target
	}
}
