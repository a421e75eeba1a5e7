/*
 * On every GUI pass, draws the background stretched to the screen width with its aspect ratio
 * kept, centred vertically.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class BackgroundImageAndroid : MonoBehaviour
{
    public Texture2D background;

    void OnGUI()
    {
        float x = 0;
        // For example, a 1280 x 720 screen and a 1024 x 512 texture give a height of 640 and a y
        // of 40.
        float y = (Screen.height - ((float)Screen.width / (float)background.width) * background.height) * 0.5f;
        float width = Screen.width;
        float height = ((float)Screen.width / (float)background.width) * background.height;

        GUI.DrawTexture(new Rect(x, y, width, height), background);
    }
} 
