using GarroTix.Core;

/// <summary>
/// The game's logger; it writes through the engine's log. Categories are the int constants of
/// DebugCategory and the like, written in front of the message.
/// </summary>
public static class Debugger
{
	public enum ELogMode
	{
		SERVER
	}

	public enum Channel
	{
		Gameplay
	}

	public static void L(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void LW(string message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void Log(string message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void Log(int category, string message)
	{
		UnityEngine.Debug.Log("[" + category + "] " + message);
	}

	public static void Log(LogLevel level, string message)
	{
		UnityEngine.Debug.Log("[" + level + "] " + message);
	}

	public static void Log(ELogMode mode, string message)
	{
		UnityEngine.Debug.Log("[" + mode + "] " + message);
	}

	public static void Log(Channel channel, string message)
	{
		UnityEngine.Debug.Log("[" + channel + "] " + message);
	}

	public static void LogInfo(int category, string message)
	{
		Log(category, message);
	}

	public static void LogWarning(string message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogWarning(int category, string message)
	{
		UnityEngine.Debug.LogWarning("[" + category + "] " + message);
	}

	public static void LogError(string message)
	{
		UnityEngine.Debug.LogError(message);
	}

	public static void LogError(int category, string message)
	{
		UnityEngine.Debug.LogError("[" + category + "] " + message);
	}

	/// <summary>
	/// Every category logs at the DEBUG level, so nothing is filtered out.
	/// </summary>
	public static LogLevel GetCategoryLogLevel(int category)
	{
		return LogLevel.DEBUG;
	}

	public static void LogError(string message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogError(message, context);
	}
}
