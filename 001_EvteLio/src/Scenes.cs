/// <summary>
/// Scene names, and the way the game changes scenes.
/// </summary>
public static class Scenes
{
    public const string MainMenu = "MainMenu";
    public const string Game = "Game";

    private const string Empty = "Empty";

    /// <summary>
    /// Passes through an empty scene first, so the old scene is cleared away before the next
    /// one is built.
    /// </summary>
    public static void LoadLevelWithEmpty(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(Empty);
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }
}
