// Stand-in for the NGUI widget library's UIButtonKeys: keyboard and controller navigation between buttons by moving UICamera.selectedObject.
using UnityEngine;

public class UIButtonKeys : MonoBehaviour
{
    public bool startsSelected = false;
    public UIButtonKeys selectOnClick;
    public UIButtonKeys selectOnUp;
    public UIButtonKeys selectOnDown;
    public UIButtonKeys selectOnLeft;
    public UIButtonKeys selectOnRight;

    void OnEnable()
    {
        SelectIfFirst();
    }

    // As it starts, a button that starts selected takes the selection even from a button still on
    // screen (the one pressed to show it, while its screen slides out); enabled again, only when none live is.
    void Start()
    {
        if (startsSelected) UICamera.selectedObject = gameObject;
    }

    void SelectIfFirst()
    {
        if (!startsSelected) return;
        GameObject sel = UICamera.selectedObject;
        if (sel == null || !sel.activeInHierarchy) UICamera.selectedObject = gameObject;
    }

    void OnKey(KeyCode key)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        switch (key)
        {
            case KeyCode.UpArrow: Select(selectOnUp); break;
            case KeyCode.DownArrow: Select(selectOnDown); break;
            case KeyCode.LeftArrow: Select(selectOnLeft); break;
            case KeyCode.RightArrow: Select(selectOnRight); break;
            case KeyCode.Tab:
                bool back = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                if (back) Select(selectOnLeft != null ? selectOnLeft : selectOnUp);
                else Select(selectOnRight != null ? selectOnRight : selectOnDown);
                break;
        }
    }

    void OnClick()
    {
        // The button to select next may be on a screen that is still to show.
        if (enabled && selectOnClick != null) UICamera.selectedObject = selectOnClick.gameObject;
    }

    static void Select(UIButtonKeys target)
    {
        if (target != null && target.enabled && target.gameObject.activeInHierarchy)
            UICamera.selectedObject = target.gameObject;
    }
}
