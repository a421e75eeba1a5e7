/// <summary>
/// What the menus chose for the next mission: the level, the difficulty and the kind of game.
/// The briefing hands these to SHModel.Init.
/// </summary>
public static class GameStartData
{
    public static string LevelName = string.Empty;
    public static GameDifficulty GameDifficulty = GameDifficulty.Normal;
    public static GameType StartGameType = GameType.Single;

    public static void SetSingleMode()
    {
        StartGameType = GameType.Single;
    }

    /// <summary>
    /// Both sides play on this device.
    /// </summary>
    public static void SetHotseatMode()
    {
        StartGameType = GameType.P2P;
    }
}
