// Stand-in for the Unity engine's Resources, TextAsset, AsyncOperation and ResourceRequest (UnityEngine): assets are files under a host-set Resources folder, plus prefabs the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] TextExt = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };
        static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".tif", ".tiff", ".exr", ".gif" };
        static readonly string[] AudioExt = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };

        static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static Dictionary<string, List<string>> index;
        static int indexFrame = -1;
        static readonly Dictionary<string, Object> hostAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        // Host API: registers an object (e.g. a prefab GameObject built by the host) under a Resources path.
        // A GameObject given here leaves the scene: it is not found, updated or cleared, and stays a template for Instantiate.
        public static void AddAsset(string path, Object asset, bool active = true)
        {
            if (asset is GameObject g) EngineLoop.MakeAsset(g, active);
            hostAssets[Norm(path)] = asset;
        }

        static string Norm(string p) { return (p ?? "").Replace('\\', '/').Trim('/'); }

        static Dictionary<string, List<string>> Index(bool refresh)
        {
            if (index != null && !(refresh && indexFrame != Time.frameCount)) return index;
            indexFrame = Time.frameCount;
            index = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            if (Directory.Exists(root))
                foreach (var f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
                {
                    if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    var key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!index.TryGetValue(key, out var l)) index[key] = l = new List<string>();
                    l.Add(f);
                }
            return index;
        }

        static List<string> Files(string path)
        {
            var key = Norm(path);
            if (Index(false).TryGetValue(key, out var l)) return l;
            return Index(true).TryGetValue(key, out l) ? l : null;
        }

        static bool Has(string file, string[] exts) { return exts.Contains(Path.GetExtension(file).ToLowerInvariant()); }

        static Object Make(string file, Type type, string name)
        {
            Object o;
            if (type == typeof(Object) || type == typeof(Texture))
            {
                if (Has(file, TextExt)) type = typeof(TextAsset);
                else if (Has(file, ImageExt)) type = typeof(Texture2D);
                else if (Has(file, AudioExt)) type = typeof(AudioClip);
                else if (file.EndsWith(".mat", StringComparison.OrdinalIgnoreCase)) type = typeof(Material);
                else type = typeof(GameObject);
            }
            // Files typed as Texture2D or AudioClip are created with Activator and never decoded,
            // and a Material ignores the file's contents. A GameObject is a new empty object named
            // after the file, unlike Unity, which loads the asset data that was saved.
            if (type == typeof(TextAsset)) { if (!Has(file, TextExt)) return null; o = new TextAsset(File.ReadAllBytes(file)); }
            else if (type == typeof(GameObject)) { var g = new GameObject(name, true); EngineLoop.MakeAsset(g, true); o = g; }
            else if (typeof(Component).IsAssignableFrom(type)) { var g = new GameObject(name, true); EngineLoop.MakeAsset(g, true); o = g.AddComponent(type); }
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (!type.IsAbstract && typeof(Object).IsAssignableFrom(type)) o = (Object)Activator.CreateInstance(type, true);
            else return null;
            o.name = name;
            return o;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = Norm(path);
            if (hostAssets.TryGetValue(key, out var a)) return systemTypeInstance.IsInstanceOfType(a) ? a : (a as GameObject)?.GetComponent(systemTypeInstance);
            var cacheKey = key + "|" + systemTypeInstance.FullName;
            if (loaded.TryGetValue(cacheKey, out var c) && c) return c;
            var files = Files(key);
            if (files == null) return null;
            var name = Path.GetFileName(key);
            foreach (var f in files.OrderBy(f => Has(f, TextExt) ? 0 : 1))
            {
                var o = Make(f, systemTypeInstance, name);
                if (o != null && systemTypeInstance.IsInstanceOfType(o)) return loaded[cacheKey] = o;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        /// <summary>
        /// The load is done synchronously and the request is already complete with progress 1,
        /// unlike Unity, which finishes loading on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f }; }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var prefix = Norm(path);
            var keys = Index(true).Keys.Concat(hostAssets.Keys)
                .Where(k => prefix.Length == 0 || k.Equals(prefix, StringComparison.OrdinalIgnoreCase) || k.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase))
                .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(k => k, StringComparer.OrdinalIgnoreCase);
            return keys.Select(k => Load(k, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return EngineLoop.FindAll(type, true).Concat(EngineLoop.AssetObjects(type)).Concat(loaded.Values.Where(o => o && type.IsInstanceOfType(o))).Distinct().ToArray();
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }

        /// <summary>
        /// Nothing is unloaded, including anything in the loaded cache, unlike Unity, which frees
        /// unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }
}
