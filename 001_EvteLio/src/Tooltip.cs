/*
 * A single tooltip reached through the static Instance. Show fills the label with the upper-cased
 * text, sizes the background to match and attaches the tooltip to a target transform. Update
 * follows that target each frame, and Hide turns the component and panel off. Awake sets Instance,
 * OnDestroy clears it, and Start hides the tooltip once it has fetched the panel.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour
{
    public UILabel label;
    public UISlicedSprite back;

    public Vector3 ToolTipOffset = new Vector3(0f, -1f, 0f);

    public static Tooltip Instance { get; private set; }

    private Transform targetPos;
    private UIPanel panel;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        panel = GetComponent<UIPanel>();
        Hide();
    }

    public static void Show(string text, Transform position)
    {
        // Empty text is ignored and leaves any current tooltip unchanged.
        if (string.IsNullOrEmpty(text) || Instance == null)
        {
            return;
        }
        Instance.enabled = true;
        Instance.panel.enabled = true;

        Instance.label.text = text.ToUpper();
        var backScale = Instance.back.transform.localScale;
        // The background is the label's rendered width plus 20 units of padding, and as tall as
        // the label.
        backScale.x = (Instance.label.transform.localScale.x * Instance.label.relativeSize.x) + 20;
        backScale.y = Instance.label.transform.localScale.y * Instance.label.relativeSize.y;
        Instance.back.transform.localScale = backScale;
        Instance.targetPos = position;
        Instance.transform.position = position.position;
        Instance.transform.position += Instance.ToolTipOffset;
    }
    
    public static void Hide()
    {
        // Hide does nothing before Start has fetched the panel.
        if (Instance == null || !Instance.enabled || Instance.panel == null)
        {
            return;
        }
        Instance.enabled = false;
        Instance.panel.enabled = false;
    }

    void Update()
    {
        if (targetPos != null)
        {
            transform.position = targetPos.position;
            // Update adds the offset in local space and forces z to -100, whereas Show adds it in
            // world space.
            transform.localPosition += ToolTipOffset;
			Vector3 temp = transform.localPosition;
            temp.z = -100f;
            transform.localPosition = temp;
        }
    }

    protected void OnDestroy()
    {
        Instance = null;
    }
}
