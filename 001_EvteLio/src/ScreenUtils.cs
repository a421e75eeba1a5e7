/*
 * Both helpers return the current screen size in pixels, whatever ScreenType is passed.
 */
using UnityEngine;

public class ScreenUtils
{
	public static float GetScreenHeight(ScreenType type) {
		return Screen.height;
    }

    public static float GetScreenWidth(ScreenType type) {
        return Screen.width;
    }
}
