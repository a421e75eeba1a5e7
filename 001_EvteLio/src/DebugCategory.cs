/// <summary>
/// Integer constants naming debug categories from 0 to 8, with UNSPECIFIED as 0.
/// </summary>
public static class DebugCategory
{
	public const int UNSPECIFIED = 0;

	public const int TRIGGERS = 1;
	public const int GUI = 2;
	public const int TXEditor = 3;
	public const int DanOnly = 4;
	public const int AndreyOnly = 5;
	public const int MissionLoading = 6;
	public const int GameCore = 7;
	public const int ChrisOnly = 8;
}
