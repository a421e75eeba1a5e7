// Stand-in for the NGUI widget library's UIForwardEvents: passes the chosen NGUI messages on to target.
using UnityEngine;

public class UIForwardEvents : MonoBehaviour
{
    public GameObject target;
    public bool onHover = false;
    public bool onPress = false;
    public bool onClick = false;
    public bool onDoubleClick = false;
    public bool onSelect = false;
    public bool onDrag = false;
    public bool onScroll = false;
    public bool onKey = false;
    public bool onInput = false;
    public bool onSubmit = false;

    void OnHover(bool isOver) { if (onHover) Forward("OnHover", isOver); }
    void OnPress(bool isPressed) { if (onPress) Forward("OnPress", isPressed); }
    void OnClick() { if (onClick) Forward("OnClick", null); }
    void OnDoubleClick() { if (onDoubleClick) Forward("OnDoubleClick", null); }
    void OnSelect(bool selected) { if (onSelect) Forward("OnSelect", selected); }
    void OnDrag(Vector2 delta) { if (onDrag) Forward("OnDrag", delta); }
    void OnScroll(float delta) { if (onScroll) Forward("OnScroll", delta); }
    void OnKey(KeyCode key) { if (onKey) Forward("OnKey", key); }
    void OnInput(string text) { if (onInput) Forward("OnInput", text); }
    void OnSubmit() { if (onSubmit) Forward("OnSubmit", null); }

    void Forward(string message, object arg)
    {
        if (enabled && target != null && target != gameObject)
            target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}
