/// <summary> Describes UI mode of Game HUD </summary>
public enum GameHUDMode
{
	/// <summary>
	/// Disabled is 0 and is the default mode. GameOver is 6.
	/// </summary>
	Disabled,
	Overview,
	UnitsPlacement,
	Game,
	Thinking,
    NetworkWait,
    GameOver
}
