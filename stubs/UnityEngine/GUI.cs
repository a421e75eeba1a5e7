// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): GUI, GUILayout, GUIStyle, GUISkin, Event. What OnGUI draws is recorded per frame for the host; buttons answer host clicks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11,
        mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6, repaint = 7, layout = 8, used = 12
    }

    public sealed class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; } = EventType.Repaint;
        public KeyCode keyCode { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
        public bool alt { get; set; }
        public bool command { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type >= EventType.MouseDown && type <= EventType.MouseDrag; } }
        public void Use() { type = EventType.Used; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Only these four settings are copied, so the copy gets a fresh normal state; Unity's copy
        /// constructor copies every setting of the style.
        /// </summary>
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText; } }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public static GUIStyle none { get { return new GUIStyle(); } }
    }
    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    // One thing drawn during OnGUI: Kind is Label, Button, Texture, TextField, Toggle, SelectionGrid, Box.
    public sealed class GUIItem
    {
        public string Kind { get; internal set; }
        public string Text { get; internal set; }
        public Rect Rect { get; internal set; }
        public override string ToString() { return Kind + ": " + Text; }
    }

    public static class GUI
    {
        static List<GUIItem> drawing = new List<GUIItem>();
        static List<GUIItem> drawn = new List<GUIItem>();
        // Host API: what the last frame's OnGUI calls drew.
        public static IReadOnlyList<GUIItem> Drawn { get { return drawn; } }
        // Host API: text of a button (GUI or GUILayout, or a SelectionGrid entry) to press during the next frame's OnGUI; cleared after that frame.
        public static string PendingClick { get; set; }
        // Host API: true when the pending click found its button in the last frame.
        public static bool LastClickHit { get; private set; }
        static bool clickHit;

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }

        internal static void BeginFrame()
        {
            drawing = new List<GUIItem>();
            clickHit = false;
            // One event is built per frame, from the first key or mouse button pressed, or if
            // none, the first released. Unity instead calls OnGUI for a Layout event, a Repaint
            // event and one event for each input.
            var e = new Event { mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) };
            var down = Input.FirstDown();
            var up = Input.FirstUp();
            if (down >= KeyCode.Mouse0 && down <= KeyCode.Mouse2) { e.type = EventType.MouseDown; e.button = down - KeyCode.Mouse0; }
            else if (down != KeyCode.None) { e.type = EventType.KeyDown; e.keyCode = down; }
            else if (up >= KeyCode.Mouse0 && up <= KeyCode.Mouse2) { e.type = EventType.MouseUp; e.button = up - KeyCode.Mouse0; }
            else if (up != KeyCode.None) { e.type = EventType.KeyUp; e.keyCode = up; }
            e.shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            e.control = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
            e.alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
            Event.current = e;
        }
        internal static void EndFrame()
        {
            drawn = drawing;
            LastClickHit = clickHit;
            PendingClick = null;
            Event.current = null;
            GUILayout.areas.Clear();
        }

        internal static void Record(string kind, string text, Rect r) { drawing.Add(new GUIItem { Kind = kind, Text = text ?? "", Rect = r }); }
        internal static bool Clicked(string text)
        {
            if (PendingClick == null || text != PendingClick || clickHit || !enabled) return false;
            clickHit = true;
            changed = true;
            return true;
        }

        public static void Label(Rect r, string text) { Record("Label", text, r); }
        public static void Label(Rect r, string text, GUIStyle style) { Record("Label", text, r); }
        public static void Label(Rect r, Texture image) { Record("Texture", image?.name, r); }
        public static void Box(Rect r, string text) { Record("Box", text, r); }
        public static void Box(Rect r, string text, GUIStyle style) { Record("Box", text, r); }
        public static bool Button(Rect r, string text) { Record("Button", text, r); return Clicked(text); }
        public static bool Button(Rect r, string text, GUIStyle style) { return Button(r, text); }
        public static bool Button(Rect r, Texture image) { Record("Button", image?.name, r); return Clicked(image?.name); }
        public static void DrawTexture(Rect r, Texture image) { Record("Texture", image?.name, r); }
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { Record("Texture", image?.name, r); }
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { Record("Texture", image?.name, r); }
        /// <summary>
        /// The text is returned unchanged because nothing is typed into it, while Unity's field
        /// returns the edited text.
        /// </summary>
        public static string TextField(Rect r, string text) { Record("TextField", text, r); return text; }
        public static bool Toggle(Rect r, bool value, string text) { Record("Toggle", text, r); return Clicked(text) ? !value : value; }
    }

    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public static class GUILayout
    {
        internal static readonly Stack<Rect> areas = new Stack<Rect>();
        static Rect Area { get { return areas.Count > 0 ? areas.Peek() : new Rect(0, 0, Screen.width, Screen.height); } }

        public static void BeginArea(Rect r) { areas.Push(r); }
        public static void BeginArea(Rect r, GUIStyle style) { areas.Push(r); }
        public static void EndArea() { if (areas.Count > 0) areas.Pop(); }
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }

        /// <summary>
        /// Every GUILayout item gets the whole current area as its rect, and options are dropped.
        /// Unity instead places items one after another within the area and honours Width and
        /// Space.
        /// </summary>
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("Label", text, Area); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("Label", text, Area); }
        public static void Label(Texture image, params GUILayoutOption[] options) { GUI.Record("Texture", image?.name, Area); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Record("Box", text, Area); }
        public static bool Button(string text, params GUILayoutOption[] options) { GUI.Record("Button", text, Area); return GUI.Clicked(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text, options); }
        public static string TextField(string text, params GUILayoutOption[] options) { GUI.Record("TextField", text, Area); return text; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { GUI.Record("Toggle", (value ? "[x] " : "[ ] ") + text, Area); return GUI.Clicked(text) ? !value : value; }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            texts = texts ?? new string[0];
            GUI.Record("SelectionGrid", string.Join(" | ", texts.Select((t, i) => i == selected ? "*" + t : t)), Area);
            for (int i = 0; i < texts.Length; i++) if (GUI.Clicked(texts[i])) return i;
            return selected;
        }
    }
}
