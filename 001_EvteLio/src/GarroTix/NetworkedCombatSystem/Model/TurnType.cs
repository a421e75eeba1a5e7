namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// A unit's turn on its tile: a quarter turn to the left or right, or a half turn.
	/// </summary>
	public enum TurnType
	{
		None,
		Left,
		Right,
		Turn180,
		Turn45Left,
		Turn45Right
	}
}
