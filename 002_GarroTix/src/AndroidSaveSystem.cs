/// <summary>
/// The save service of the mobile build.
/// </summary>
public class AndroidSaveSystem : SaveSystem
{
	private static readonly AndroidSaveSystem instance = new AndroidSaveSystem();

	public static SaveSystem Instance
	{
		get { return instance; }
	}
}
