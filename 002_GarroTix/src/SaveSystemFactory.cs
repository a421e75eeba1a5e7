/// <summary>
/// Returns the Android save-system singleton to every caller.
/// </summary>
public class SaveSystemFactory
{
	public static SaveSystem GetSaveSystem()
	{
		return AndroidSaveSystem.Instance;
	}
}
