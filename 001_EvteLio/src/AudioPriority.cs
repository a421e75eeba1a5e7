/// <summary>
/// Audio priority levels, ordered from Lowest (0) up to Untouchable (3).
/// </summary>
public enum AudioPriority
{
	Lowest,
	Low,
	Standard,
	Untouchable
}
