/// <summary>
/// The game's logger; it writes through the engine's log.
/// </summary>
public static class Debugger
{
	public static void LogError(string message)
	{
		UnityEngine.Debug.LogError(message);
	}
}
