// Stand-in for the Unity engine's Application, Screen, Cursor, QualitySettings, SystemInfo, PlayerPrefs, Profiler and mobile helpers (UnityEngine); paths and platform come from the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, PSP2 = 18, PS4 = 19, PSM = 20, XboxOne = 27 }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Russian = 30, Spanish = 34, Unknown = 42 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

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
        public static string streamingAssetsPath { get { return Path.Combine(HostDataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return HostPlatform == RuntimePlatform.Android || HostPlatform == RuntimePlatform.IPhonePlayer; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "5.4.0f3"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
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

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; }
        public static bool lockCursor { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions
        {
            get { return new[] { (800, 600), (1024, 768), (1280, 720), (1920, 1080) }.Select(r => new Resolution { width = r.Item1, height = r.Item2, refreshRate = 60 }).ToArray(); }
        }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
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
        public static int antiAliasing { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "host-device"; } }
        public static string deviceModel { get { return "Host"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    // In-memory preferences; the host may persist them.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
        public static int GetInt(string key, int def = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : def; }
        public static float GetFloat(string key, float def = 0f) { return values.TryGetValue(key, out var v) && v is float f ? f : def; }
        public static string GetString(string key, string def = "") { return values.TryGetValue(key, out var v) && v is string s ? s : def; }
        public static void SetInt(string key, int v) { values[key] = v; }
        public static void SetFloat(string key, float v) { values[key] = v; }
        public static void SetString(string key, string v) { values[key] = v; }
    }

    public static class Profiler
    {
        public static int GetRuntimeMemorySize(Object o) { return o == null ? 0 : 1024; }
    }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode) { Debug.Log("PlayFullScreenMovie: " + path); return true; }
        public static void Vibrate() { }
    }

    public class TouchScreenKeyboard
    {
        public string text { get; set; } = "";
        public bool done { get; set; }
        public bool active { get; set; }
        public static bool isSupported { get { return false; } }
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
