// Stand-in for the NGUI widget library's UIDraggablePanel: a scrollable panel whose content offset is kept as a number; draws nothing.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    public float scrollWheelFactor = 0f;

    Vector3 mStartPosition;
    bool mHasStart;

    void Awake()
    {
        mStartPosition = transform.localPosition;
        mHasStart = true;
    }

    // Moves the content back to where it started.
    public void ResetPosition()
    {
        if (mHasStart) transform.localPosition = mStartPosition;
    }

    // There are no scroll bars to update.
    public void UpdateScrollbars(bool recalculateBounds)
    {
    }

    // Mouse-wheel scrolling: shifts the content vertically by delta * scrollWheelFactor.
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        Vector3 p = transform.localPosition;
        p.y -= delta * scrollWheelFactor;
        transform.localPosition = p;
    }
}
