/// <summary>
/// Supported lensflare style. Tweak-able with Tweak-Mode.
/// </summary>
public enum LensflareStyle34
{
	/// <summary>
	/// Simpler "old-school" lensflare look
	/// </summary>
	Ghosting = 0,
	/// <summary>
	/// Some nicer, more modern lensflare look using a usually strong, highly stretched anamorphic flare and more smaller ghost artifacts
	/// </summary>
	Anamorphic = 1,
	/// <summary>
	/// Combination of both styles using the same overall brightness
	/// </summary>
	Combined = 2,
}
