// Stand-in for the NGUI widget library's UIButtonMessage: on its trigger event it calls functionName on target (or on its own object) with SendMessage.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick,
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnHover(bool isOver)
    {
        if (isOver ? trigger == Trigger.OnMouseOver : trigger == Trigger.OnMouseOut) Send();
    }

    void OnPress(bool isPressed)
    {
        if (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease) Send();
    }

    void OnClick()
    {
        if (trigger == Trigger.OnClick) Send();
    }

    void OnDoubleClick()
    {
        if (trigger == Trigger.OnDoubleClick) Send();
    }

    // The receiver gets this button's GameObject as the argument.
    void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
