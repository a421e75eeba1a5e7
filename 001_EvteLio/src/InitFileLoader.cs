/*
 * Applies and stores display settings from an INI file. On Awake it sets a full-screen resolution
 * from IniFile. LoadToIniFile copies parser values into IniFile. Save writes default values and
 * stores them under "SpaceHulk".
 */
using UnityEngine;

public class InitFileLoader : MonoBehaviour {
    
    IniParser parser;

	void Awake () {
        Screen.SetResolution((int)IniFile.Instance.GameResolution.x ,(int)IniFile.Instance.GameResolution.y , true);
        	}

    void LoadToIniFile()
    {
        // Each resolution string has the form "WIDTHxHEIGHT" and becomes a Vector2.
        IniFile.Instance.GameResolution = StringToVector2(parser.Get("Display Resolution"));
        IniFile.Instance.ShoulderCameraSize = StringToVector2(parser.Get("Shoulder Camera Size"));
        IniFile.Instance.ShoulderCameraResolution = StringToVector2(parser.Get("Shoulder Camera Resolution"));
        // If parsing fails, TryParse sets ScreenMode to 0 and ShowFPS to false.
        int.TryParse(parser.Get("Screen Mode"), out IniFile.Instance.ScreenMode);
        bool.TryParse(parser.Get("Show FPS"), out IniFile.Instance.ShowFPS);
    }

    /// <summary>
    /// Splits on 'x'. For example, "360x202" becomes (360, 202), and "1920x 1080" also parses
    /// because leading spaces are allowed. A part that won't parse becomes 0. A string with no 'x'
    /// has only one part, so strArray[1] fails.
    /// </summary>
    Vector2 StringToVector2(string Vector2String)
    {
        string[] strArray = Vector2String.Split(new char[] { 'x' });
        float x;
        float.TryParse(strArray[0], out x);
        float y;
        float.TryParse(strArray[1], out y);

        return new Vector2(x, y);        
    }

    /// <summary>
    /// Each Set writes a key, its default value and an explanatory comment. The display default
    /// uses the current TV screen size.
    /// </summary>
    void Save()
    {
        parser.Set("Display Resolution", ScreenUtils.GetScreenWidth(ScreenType.TV) + "x " + ScreenUtils.GetScreenHeight(ScreenType.TV), "Default Resolution: " + ScreenUtils.GetScreenWidth(ScreenType.TV) + "x " + ScreenUtils.GetScreenHeight(ScreenType.TV) );
        parser.Set("Shoulder Camera Size", "360x202", "Default Size: 360x202");
        parser.Set("Shoulder Camera Resolution", "128x128", "Default Resolution: 128x128");
        parser.Set("Screen Mode", "0", "0 -> To select automatically.  1 -> To force tablet mode.  2 -> To force TV mode. ");
        parser.Set("Show FPS", "False", "True or False");
        parser.save("SpaceHulk");
    }
}
