/// <summary>
/// Callback given the screen being left and the screen being entered.
/// </summary>
public delegate void OnScreenTransitionDelegate(GUIScreens from, GUIScreens to);
