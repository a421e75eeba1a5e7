/// <summary>
/// Ladder Direction
/// </summary>
public enum LadderDirection
{
	/// <summary>
	/// Up is 0 and is the default direction.
	/// </summary>
	Up, 
	Down	
}
