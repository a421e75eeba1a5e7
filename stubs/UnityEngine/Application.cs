// Stand-in for the Unity engine's Application, Screen, Cursor, QualitySettings, Profiler and mobile helpers (UnityEngine); paths and platform come from the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, PSP2 = 18, PS4 = 19, PSM = 20, XboxOne = 27 }

    public static class Application
    {
        // Host API: the folder behind persistentDataPath (saves) and dataPath; the platform reported to the game.
        public static string HostPersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string HostDataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static RuntimePlatform HostPlatform = RuntimePlatform.LinuxPlayer;
        // Host API: set when the game calls Quit().
        public static bool QuitRequested { get; private set; }

        public static RuntimePlatform platform { get { return HostPlatform; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(HostPersistentDataPath); return HostPersistentDataPath; } }
        public static string dataPath { get { return HostDataPath; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static void Quit() { QuitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; }
        public static bool lockCursor { get; set; }
        public static Resolution[] resolutions
        {
            get { return new[] { (800, 600), (1024, 768), (1280, 720), (1920, 1080) }.Select(r => new Resolution { width = r.Item1, height = r.Item2, refreshRate = 60 }).ToArray(); }
        }
        // As the engine's player does, the last resolution set is kept for the next run, in the user's data folder.
        public static void SetResolution(int w, int h, bool full)
        {
            width = w; height = h; fullScreen = full;
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "resolution"), w + " " + h + " " + full);
        }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
        // Host API: a run starts at the resolution kept in the user's data folder (none kept: 1280x720 in a window).
        public static void Restore(string persistentDataPath)
        {
            string kept = persistentDataPath == null ? null : Path.Combine(persistentDataPath, "resolution");
            string[] last = (File.Exists(kept) ? File.ReadAllText(kept) : "1280 720 False").Split(' ');
            width = int.Parse(last[0]); height = int.Parse(last[1]); fullScreen = bool.Parse(last[2]);
        }
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
        public static int vSyncCount { get; set; }
    }

    public static class Profiler
    {
        // What an object holds here: a texture its pixels (4 bytes each); nothing else holds data.
        public static int GetRuntimeMemorySize(Object o) { Texture t = o as Texture; return t == null ? 0 : t.width * t.height * 4; }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode) { Debug.Log("PlayFullScreenMovie: " + path); return false; }
    }

    public class TouchScreenKeyboard
    {
        public string text { get; set; } = "";
        public bool done { get; set; }
        public bool active { get; set; }
    }

    // Java bridge: there is no Java VM here; every call answers a default value.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName); }
        public T Get<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T value) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
        // Object results are bridge objects too; the UI mode answers as a device that is not a TV
        // (UI_MODE_TYPE_NORMAL 1, UI_MODE_TYPE_TELEVISION 4).
        static T Answer<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            if (name == "getCurrentModeType") return (T)(object)1;
            if (name == "UI_MODE_TYPE_TELEVISION") return (T)(object)4;
            return default(T);
        }
        public void SetStatic<T>(string fieldName, T value) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
