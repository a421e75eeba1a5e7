namespace GarroTix.NetworkedCombatSystem.GameActions
{
	/// <summary>
	/// How a psychic attack picks its victims: one target, an area, or a concentrated strike.
	/// </summary>
	public enum PsychicAttackType
	{
		Target,
		Area,
		Concentrated
	}
}
