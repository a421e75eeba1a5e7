/// <summary>
/// Difficulty levels from Easy to Impossible; None is last, with value 4.
/// </summary>
public enum GameDifficulty
{
    Easy,
    Normal,
    Hard,
    Impossible,
    None
}
