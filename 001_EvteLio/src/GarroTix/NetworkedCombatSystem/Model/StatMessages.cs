namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// Messages sent on SystemQueues.StatMessages.
	/// </summary>
	public enum StatMessages
	{
		MissionWon,
		MissionLost,
		MissionDraw,
		MultiplayerMissionWon,
		MultiplayerMissionLost,
		UnitHealed
	}
}
