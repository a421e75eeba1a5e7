// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): load requests are queued and carried out by EngineLoop at the end of a frame through the host's EngineLoop.SceneLoader.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName ?? ""; } }
        public bool IsValid() { return sceneName != null; }
    }

    public static class SceneManager
    {
        internal static string activeName = "";
        internal static int loadedCount;

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineLoop.RequestSceneLoad(sceneName, mode, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineLoop.RequestSceneLoad(sceneName, mode, op);
            return op;
        }
    }
}
