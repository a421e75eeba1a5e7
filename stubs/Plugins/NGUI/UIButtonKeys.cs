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

    // Whether to look again on the next frame: the button that showed this one may hide in the
    // same frame (a list hidden as the page it opened shows).
    bool lookAgain;

    void OnEnable()
    {
        SelectIfFirst();
        lookAgain = startsSelected;
    }

    void Update()
    {
        if (!lookAgain) return;
        lookAgain = false;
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

    // A button that can't take the selection (hidden, or its collider off, as a locked one's) is
    // passed over, on in the same direction.
    void OnKey(KeyCode key)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        UIButtonKeys target = Next(key);
        while (target != null && !target.Live) target = target.Next(key);
        if (target != null) UICamera.selectedObject = target.gameObject;
    }

    UIButtonKeys Next(KeyCode key)
    {
        switch (key)
        {
            case KeyCode.UpArrow: return selectOnUp;
            case KeyCode.DownArrow: return selectOnDown;
            case KeyCode.LeftArrow: return selectOnLeft;
            case KeyCode.RightArrow: return selectOnRight;
            case KeyCode.Tab:
                bool back = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                if (back) return selectOnLeft != null ? selectOnLeft : selectOnUp;
                return selectOnRight != null ? selectOnRight : selectOnDown;
        }
        return null;
    }

    internal bool Live
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && gameObject.activeInHierarchy && (c == null || c.enabled);
        }
    }

    void OnClick()
    {
        // The button to select next may be on a screen that is still to show; of its column, the
        // one that starts selected now takes it (the chapter dialog's chapter in force).
        if (!enabled || selectOnClick == null) return;
        UIButtonKeys next = System.Array.Find(selectOnClick.transform.parent.GetComponentsInChildren<UIButtonKeys>(true), k => k.startsSelected);
        UICamera.selectedObject = (next ?? selectOnClick).gameObject;
    }
}
