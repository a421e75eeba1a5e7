/// <summary> Describes user action to interact with game scene. </summary>
public enum TileClickType
{
	/// <summary>
	/// Click is 0. Down is last, at 3.
	/// </summary>
	Click,
	Hold,
	Over,
	Down
}
