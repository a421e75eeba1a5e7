// Stand-in for the NGUI widget library's UITweener: Play runs the tween factor from 0 to 1 (or back) over duration seconds in Update.
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public float duration = 1f;

    float mFactor;
    float mDirection = 1f;

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + step * mDirection);
        OnUpdate(mFactor);
        if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
            enabled = false;
    }

    // What the tween animates; the plain tweener animates nothing.
    protected virtual void OnUpdate(float factor)
    {
    }
}
