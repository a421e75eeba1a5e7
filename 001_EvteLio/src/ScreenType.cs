/// <summary>
/// Target display: the TV or a secondary screen.
/// </summary>
public enum ScreenType
{
    TV,
    SecondaryScreen
}
