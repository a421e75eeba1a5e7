// Stand-in for the NGUI widget library's UIScrollBar: keeps the scroll value; draws nothing.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
    [SerializeField] float mScroll = 0f;

    public float scrollValue
    {
        get { return mScroll; }
        set { mScroll = Mathf.Clamp01(value); }
    }
}
