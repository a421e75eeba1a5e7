/// <summary>
/// A platform's save service, handed out by SaveSystemFactory.
/// </summary>
public class SaveSystem
{
}
