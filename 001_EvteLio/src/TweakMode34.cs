using UnityEngine;

/// <summary>
/// Supported tweak modes of this effect. Usually basic mode should do all you need but
/// for tweaking in finest detail, complex may be the right choice.
/// </summary>
public enum TweakMode34
{
	/// <summary>
	/// Basic is 0 and is the default tweak mode.
	/// </summary>
	Basic = 0,
	Complex = 1,
}
