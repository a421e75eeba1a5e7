/*
 * Holds display settings with fixed defaults, shared through one instance that is created when
 * first requested.
 */
using UnityEngine;

public class IniFile
{
    private static IniFile instance = null;

    public Vector2 GameResolution;
    public Vector2 ShoulderCameraSize;
    public Vector2 ShoulderCameraResolution;
    public int ScreenMode;
    public bool ShowFPS;

    public IniFile()
    {
        // The resolution comes from the TV screen size at the moment of construction.
        GameResolution = new Vector2(ScreenUtils.GetScreenWidth(ScreenType.TV),ScreenUtils.GetScreenHeight(ScreenType.TV));

        ShoulderCameraSize = new Vector2(360f, 202f);
        ShoulderCameraResolution = new Vector2(128f, 128f);
        ScreenMode = 0;
        ShowFPS = false;
    }

    #region Properties

    public static IniFile Instance
    {
        get
        {
            // The first read of Instance builds the object, and later reads return that same
            // object.
            if (instance == null)
            {
                instance = new IniFile();
            }

            return instance;
        }
    }

    #endregion
}
