// Stand-in for the Unity engine's Input (UnityEngine): key, mouse, axis, button and touch state that the host sets between frames; Down/Up are derived per frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>(), taps = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), prevButtons = new HashSet<string>(), buttonTaps = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];
        static string typed = "", pendingTyped = "";
        static string[] joysticks = new string[0];

        // Host API (call between frames).
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void PressKey(KeyCode key) { taps.Add(key); }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
        public static void PressButton(string name) { buttonTaps.Add(name); }
        public static void SetTouches(params Touch[] touches)
        {
            touchList = touches ?? new Touch[0];
            // The first finger is also the mouse's left button, as the engine's simulateMouseWithTouches (on by default) makes it.
            if (touchList.Length > 0) mousePosition = touchList[0].position;
            SetKey(KeyCode.Mouse0, touchList.Length > 0);
        }
        public static void TypeText(string text) { pendingTyped += text; }
        public static void SetJoystickNames(params string[] names) { joysticks = names ?? new string[0]; }

        internal static void BeginFrame()
        {
            foreach (var k in taps) held.Add(k);
            foreach (var b in buttonTaps) buttons.Add(b);
            typed = pendingTyped; pendingTyped = "";
        }
        internal static void EndFrame()
        {
            // A tap was held this frame: the next frame sees it released (key up).
            prev.Clear(); prev.UnionWith(held);
            prevButtons.Clear(); prevButtons.UnionWith(buttons);
            foreach (var k in taps) held.Remove(k);
            foreach (var b in buttonTaps) buttons.Remove(b);
            taps.Clear(); buttonTaps.Clear();
            typed = "";
        }

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !prev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && prev.Contains(key); }
        public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
        // The input settings' "PanButton" is the left mouse button, the one the game's pans are made with (one finger, the handheld's touch screen).
        public static bool GetButton(string name) { return buttons.Contains(name) || name == "PanButton" && GetMouseButton(0); }
        /// <summary>
        /// A name that was never set gives false here. Unity throws for a button not defined in the
        /// input settings.
        /// </summary>
        public static bool GetButtonDown(string name) { return buttons.Contains(name) && !prevButtons.Contains(name); }
        /// <summary>
        /// An axis set by SetAxis is returned exactly as set. Otherwise "Horizontal" and "Vertical"
        /// jump straight to -1, 0 or 1 from the held keys, with no smoothing; in Unity, GetAxis
        /// ramps toward these values over time. Any other name gives 0, where Unity throws for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string name)
        {
            if (axes.TryGetValue(name, out var v)) return v;
            if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
            if (name == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            return 0f;
        }
        public static bool anyKeyDown { get { return held.Any(k => !prev.Contains(k)) || buttons.Any(b => !prevButtons.Contains(b)); } }
        internal static KeyCode FirstDown() { return held.Where(k => !prev.Contains(k)).OrderBy(k => k).FirstOrDefault(); }
        internal static KeyCode FirstUp() { return prev.Where(k => !held.Contains(k)).OrderBy(k => k).FirstOrDefault(); }

        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
    }
}
