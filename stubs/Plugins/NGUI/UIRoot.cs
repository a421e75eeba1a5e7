// Stand-in for the NGUI widget library's UIRoot: keeps the virtual screen height the game sets.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    // UI units per screen pixel.
    public float pixelSizeAdjustment
    {
        get
        {
            int h = Screen.height;
            if (manualHeight <= 0 || h <= 0) return 1f;
            return manualHeight / (float)h;
        }
    }
}
