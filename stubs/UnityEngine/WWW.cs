// Stand-in for the Unity engine's WWW (UnityEngine): there is no network; every request finishes at once with an error.
using System;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return "no network"; } }
        public byte[] bytes { get { return new byte[0]; } }
        public string text { get { return ""; } }
        public Texture2D texture { get { return null; } }
        public void Dispose() { }
    }
}
