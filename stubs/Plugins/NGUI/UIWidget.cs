// Stand-in for the NGUI widget library's UIWidget: keeps colour, pivot and texture that the game sets; draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] Pivot mPivot = Pivot.Center;
    [SerializeField] Texture mTexture;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor.r != value.r || mColor.g != value.g || mColor.b != value.b || mColor.a != value.a)
            {
                mColor = value;
                MarkAsChanged();
            }
        }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                MarkAsChanged();
            }
        }
    }

    public virtual Texture mainTexture
    {
        get { return mTexture; }
        set
        {
            mTexture = value;
            MarkAsChanged();
        }
    }

    // Size in units of the transform's scale; 1x1 for a plain widget.
    public virtual Vector2 relativeSize
    {
        get { return Vector2.one; }
    }

    // Offset of the top-left corner from the pivot, in relativeSize units (y grows upward).
    public Vector2 pivotOffset
    {
        get
        {
            float x = 0f;
            float y = 0f;
            switch (mPivot)
            {
                case Pivot.Top: case Pivot.Center: case Pivot.Bottom: x = -0.5f; break;
                case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: x = -1f; break;
            }
            switch (mPivot)
            {
                case Pivot.Left: case Pivot.Center: case Pivot.Right: y = 0.5f; break;
                case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: y = 1f; break;
            }
            return new Vector2(x, y);
        }
    }

    // Nothing is cached for drawing, so there is nothing to rebuild.
    public virtual void MarkAsChanged()
    {
    }

    // Rounds the local position to whole pixels; there is no texture size to adopt.
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        transform.localPosition = pos;
    }
}
