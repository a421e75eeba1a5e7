/// <summary>
/// Classifies audio clips by kind; None is the last member, with value 4.
/// </summary>
public enum AudioClipType
{
	Regular,
	Music,
	Ambient,
	Voiceover,
	None,
}
