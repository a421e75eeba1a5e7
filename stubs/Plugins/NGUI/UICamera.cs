// Stand-in for the NGUI widget library's UICamera: the event system. Nothing is ray-cast; the host
// delivers input through the Simulate* methods, which send NGUI's messages by name with SendMessage.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;

    // -1, -2, -3: left, right, middle mouse button; 0 and up: finger index.
    public static int currentTouchID = -1;
    public static Vector2 lastTouchPosition = Vector2.zero;
    // What the last event's ray hit; the host sets it before an event whose receiver reads it.
    public static RaycastHit lastHit;

    static readonly List<UICamera> mList = new List<UICamera>();
    static UICamera mCurrent;
    static GameObject mSel;
    static GameObject mHover;
    static bool mSelecting;

    void Awake()
    {
        if (!mList.Contains(this)) mList.Add(this);
    }

    void OnDestroy()
    {
        mList.Remove(this);
        if (mCurrent == this) mCurrent = null;
    }

    // The camera delivering the current event; outside an event, the first UICamera in the scene.
    public static UICamera current
    {
        get
        {
            if (mCurrent != null) return mCurrent;
            foreach (UICamera c in mList)
                if (c != null) return c;
            return null;
        }
    }

    public static GameObject selectedObject
    {
        get { return mSel; }
        set
        {
            if (mSel == value || mSelecting) return;
            mSelecting = true;
            try
            {
                GameObject old = mSel;
                mSel = null;
                if (old != null) Notify(old, "OnSelect", false);
                mSel = value;
                if (mSel != null) Notify(mSel, "OnSelect", true);
            }
            finally
            {
                mSelecting = false;
            }
        }
    }

    // True while the selected object is a text input, so key presses belong to it.
    public static bool inputHasFocus
    {
        get
        {
            if (mSel == null || !mSel.activeInHierarchy) return false;
            UIInput input = mSel.GetComponent<UIInput>();
            return input != null && input.enabled;
        }
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // ---- Host API ----

    // Presses (true) or releases (false) go. A press selects go.
    public static bool SimulatePress(GameObject go, bool pressed, int touchID = -1)
    {
        UICamera cam;
        if (!Pick(touchID, false, out cam)) return false;
        Run(cam, touchID, () =>
        {
            Notify(go, "OnPress", pressed);
            if (pressed) selectedObject = go;
        });
        return true;
    }

    public static bool SimulatePress(string name, bool pressed, int touchID = -1)
    {
        return SimulatePress(GameObject.Find(name), pressed, touchID);
    }

    // A full click on go: OnHover(true) (mouse only), OnPress(true), selection (OnSelect), OnPress(false), OnClick.
    public static bool SimulateClick(GameObject go, int touchID = -1)
    {
        if (go == null) return false;
        // Click picking hits no object whose collider is switched off.
        Collider hit = go.GetComponent<Collider>();
        if (hit != null && !hit.enabled) return false;
        UICamera cam;
        if (!Pick(touchID, false, out cam)) return false;
        Run(cam, touchID, () => Click(go, touchID, false));
        return true;
    }

    public static bool SimulateClick(string name, int touchID = -1)
    {
        return SimulateClick(GameObject.Find(name), touchID);
    }

    // OnDrag(delta) to go, which the host has pressed with SimulatePress.
    public static bool SimulateDrag(GameObject go, Vector2 delta, int touchID = -1)
    {
        UICamera cam;
        if (!Pick(touchID, false, out cam)) return false;
        Run(cam, touchID, () => Notify(go, "OnDrag", delta));
        return true;
    }

    // A key press for the selected object. In a focused text input, Backspace and Return edit or
    // submit the text; otherwise Return (or the pad's submit, joystick button 0) clicks the selected object and other keys arrive as OnKey(key).
    public static bool SimulateKey(KeyCode key)
    {
        UICamera cam;
        if (!Pick(-1, true, out cam)) return false;
        Run(cam, -1, () =>
        {
            GameObject sel = mSel;
            // With the selection on a hidden object, a live button that starts selected takes it
            // and the key, as the library's controller navigation picks one up again.
            if (sel != null && !sel.activeInHierarchy)
            {
                UIButtonKeys first = System.Array.Find(FindObjectsOfType<UIButtonKeys>(), k => k.startsSelected && k.Live);
                if (first != null) selectedObject = sel = first.gameObject;
            }
            if (sel == null) return;
            bool submit = key == KeyCode.Return || key == KeyCode.KeypadEnter || key == KeyCode.JoystickButton0;
            if (inputHasFocus)
            {
                if (submit) Notify(sel, "OnInput", "\n");
                else if (key == KeyCode.Backspace) Notify(sel, "OnInput", "\b");
                else Notify(sel, "OnKey", key);
            }
            else if (submit)
            {
                Notify(sel, "OnPress", true);
                Notify(sel, "OnPress", false);
                Notify(sel, "OnClick", null);
            }
            else
            {
                Notify(sel, "OnKey", key);
            }
        });
        return true;
    }

    // Typed text for the selected object, as OnInput(text); "\b" erases, "\n" submits.
    public static bool SimulateInput(string text)
    {
        UICamera cam;
        if (!Pick(-1, true, out cam)) return false;
        Run(cam, -1, () => Notify(mSel, "OnInput", text));
        return true;
    }

    // ---- Delivery ----

    static void Click(GameObject go, int touchID, bool second)
    {
        if (touchID < 0) SetHover(go);
        Notify(go, "OnPress", true);
        selectedObject = go;
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
        if (second) Notify(go, "OnDoubleClick", null);
    }

    static void SetHover(GameObject go)
    {
        if (mHover == go) return;
        GameObject old = mHover;
        mHover = go;
        if (old != null) Notify(old, "OnHover", false);
        if (go != null) Notify(go, "OnHover", true);
    }

    // Finds a live camera that takes this kind of input. With no UICamera in the scene every
    // event is delivered; with cameras that are all off or refuse the input, none is.
    static bool Pick(int touchID, bool keyboard, out UICamera cam)
    {
        cam = null;
        bool any = false;
        foreach (UICamera c in mList)
        {
            if (c == null) continue;
            any = true;
            if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
            bool takes = keyboard ? c.useKeyboard : (touchID >= 0 ? c.useTouch : c.useMouse);
            if (takes)
            {
                cam = c;
                return true;
            }
        }
        return !any;
    }

    static void Run(UICamera cam, int touchID, System.Action deliver)
    {
        UICamera previous = mCurrent;
        mCurrent = cam;
        currentTouchID = touchID;
        try
        {
            deliver();
        }
        finally
        {
            mCurrent = previous;
        }
    }
}
