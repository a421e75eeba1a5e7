/*
 * Describes a GameObject as a rectangle with a position and a size on each axis, and raises change
 * events whenever a position or far edge changes so that UITransformLink components can chain
 * layouts. The X extent is position + size, while the Y extent is position - size because the
 * layout grows downward into negative y. With LinkSizeToScale the size mirrors localScale, and
 * with LinkToPanelClipping the Y size also drives the panel clip range. On its first LateUpdate it
 * broadcasts all four values to seed its listeners and then disables itself.
 */
using UnityEngine;

public class UITransform : MonoBehaviour
{
    public bool LinkSizeToScale = false;
    public bool LinkToPanelClipping = false;

    public delegate void UITransformEvent(float value);

    public UITransformEvent OnPosXChanged = delegate { };
    public UITransformEvent OnExtXChanged = delegate { };
    public UITransformEvent OnPosYChanged = delegate { };
    public UITransformEvent OnExtYChanged = delegate { };

    /// <summary>
    /// Serialized so it can be set in the inspector; it defaults to 1 by 1.
    /// </summary>
    [SerializeField]
    private Vector2 _size = Vector2.one;

    private UIPanel uiPanel;

    private void Start()
    {
        // Fetched only here, yet the Y size setters use it whenever LinkToPanelClipping is set.
        uiPanel = GetComponent<UIPanel>();
    }

    public float PositionX
    {
        get {
            return transform.localPosition.x;
        }
        set {
            // Moving keeps the size, so the extent moves by the same amount; for example, position
            // 10 with size 50 reports an extent of 60.
            transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
            OnPosXChanged(value);
            OnExtXChanged(transform.localPosition.x + _size.x);
        }
    }
    public float ExtentX
    {
        get
        {
            return transform.localPosition.x + _size.x;
        }
        set
        {
            // Setting the extent keeps the position and resizes instead; for example, extent 80 at
            // position 10 gives a size of 70.
            _size.x = value - transform.localPosition.x;
            if(LinkSizeToScale) {
                transform.localScale = new Vector3(_size.x, transform.localScale.y, transform.localScale.z);
            }
            OnExtXChanged(value);
        }
    }
    public float SizeX {
        get {
            return _size.x;
        }
        set {
            _size.x = value;
            if (LinkSizeToScale) {
                transform.localScale = new Vector3(_size.x, transform.localScale.y, transform.localScale.z);
            }
            OnExtXChanged(transform.localPosition.x + _size.x);
        }
    }

    public float PositionY
    {
        get
        {
            return transform.localPosition.y;
        }
        set
        {
            transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
            OnPosYChanged(value);
            // For example, position -35 with size 100 reports an extent of -135.
            OnExtYChanged(transform.localPosition.y - _size.y);
        }
    }
    public float ExtentY
    {
        get
        {
            return transform.localPosition.y - _size.y;
        }
        set
        {
            // For example, position -35 and extent -695 give a size of 660.
            _size.y = transform.localPosition.y - value;
            if (LinkSizeToScale)
            {
                transform.localScale = new Vector3(transform.localScale.x, _size.y, transform.localScale.z);
            }
            if (LinkToPanelClipping) {
                // Centres the clip region half its height below the origin, with the new height,
                // and keeps the clip's x and width.
                uiPanel.clipRange = new Vector4(uiPanel.clipRange.x, -_size.y / 2, uiPanel.clipRange.z, _size.y); 
            }
            OnExtYChanged(value);
        }
    }
    public float SizeY
    {
        get
        {
            return _size.y;
        }
        set
        {
            _size.y = value;
            if (LinkSizeToScale)
            {
                transform.localScale = new Vector3(transform.localScale.x, _size.y, transform.localScale.z);
            }
            if (LinkToPanelClipping)
            {
                uiPanel.clipRange = new Vector4(uiPanel.clipRange.x, -_size.y / 2, uiPanel.clipRange.z, _size.y);
            }
            OnExtYChanged(transform.localPosition.y - _size.y);
        }
    }

    void LateUpdate()
    {
        if (LinkSizeToScale)
        {
            // Scale wins over the serialized size here when the two are linked.
            _size.x = transform.localScale.x;
            _size.y = transform.localScale.y;
        }
        OnPosXChanged(transform.localPosition.x);
        OnExtXChanged(ExtentX);
        OnPosYChanged(PositionY);
        OnExtYChanged(ExtentY);
        // Only this one-off broadcast stops; the property setters keep raising events while the
        // component is disabled.
        enabled = false;
    }
    
}
