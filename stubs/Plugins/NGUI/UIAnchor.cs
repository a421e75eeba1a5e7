// Stand-in for the NGUI widget library's UIAnchor: the game holds anchors and uses their Side names; nothing is moved.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }
}
