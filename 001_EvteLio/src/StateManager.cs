/// <summary>
/// Holds the state the game view is in: waiting for the local player's input, for the AI, or
/// playing the results of an action. Input, panels and cheats act only in UserInput.
/// </summary>
public static class StateManager
{
	public static GameStates State { get; set; }
}
