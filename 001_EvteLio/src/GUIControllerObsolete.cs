using UnityEngine;

/// <summary>
/// The older menu controller: which screen is up, whether it is ready for input, and the camera
/// that draws the GUI. Its controls answer input only while State is Ready and their screen is
/// CurrentScreen.
/// </summary>
public class GUIControllerObsolete : MonoBehaviour
{
    public Camera GUICamera;

    [SerializeField]
    private GUIScreens currentScreen = GUIScreens.MainMenu;

    public static GUIControllerObsolete Instance { get; private set; }

    public GUIStatesObsolete State { get; set; }

    public GUIScreens CurrentScreen
    {
        get { return currentScreen; }
        set { currentScreen = value; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
