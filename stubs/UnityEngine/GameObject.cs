// Stand-in for the Unity engine's GameObject (UnityEngine): name/tag/layer, active state, component list and lookup, messages, Find by name/path/tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool dontDestroy, isAsset;
        Transform tr;
        string tag_ = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { EngineLoop.Activate(this); }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AttachComponent(Component.Create(t));
            EngineLoop.Activate(this);
        }
        internal GameObject(string name, bool raw)
        {
            this.name = name;
            tr = new Transform();
            AttachComponent(tr);
            EngineLoop.Register(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, and null becomes "Untagged". Unity instead raises
        /// an error when the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get { return tag_; } set { tag_ = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is stored here. Unity only accepts layers 0 to 31 and logs an error for a value
        /// outside that range.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy { get { return !isDestroyed && activeSelf_ && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool CompareTag(string t) { return tag_ == t; }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value || isDestroyed) return;
            if (value) { activeSelf_ = true; if (activeInHierarchy) EngineLoop.Activate(this); }
            else { bool was = activeInHierarchy; activeSelf_ = false; if (was) EngineLoop.Deactivate(this); }
        }

        internal void AttachComponent(Component c) { c.go = this; components.Add(c); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            var c = Component.Create(t);
            AttachComponent(c);
            if (activeInHierarchy) EngineLoop.Awaken(c);
            return c;
        }

        internal IEnumerable<Component> Live(Type t) { return components.Where(c => !c.isDestroyed && t.IsInstanceOfType(c)); }

        public Component GetComponent(Type t) { return Live(t).FirstOrDefault(); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string typeName) { return components.FirstOrDefault(c => !c.isDestroyed && c.GetType().Name == typeName); }
        public Component[] GetComponents(Type t) { return Live(t).ToArray(); }
        public T[] GetComponents<T>() { return Live(typeof(T)).Cast<T>().ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in tr.children.ToArray())
                foreach (var g in ch.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> SelfAndAncestors()
        {
            for (var t = tr; t != null; t = t.parent) yield return t.gameObject;
        }

        public Component GetComponentInChildren(Type t) { return GetComponentInChildren(t, false); }
        public Component GetComponentInChildren(Type t, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            return SelfAndDescendants(includeInactive).SelectMany(g => g.Live(t)).FirstOrDefault();
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type t) { return GetComponentsInChildren(t, false); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return SelfAndDescendants(includeInactive).SelectMany(g => g.Live(t)).ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return SelfAndDescendants(includeInactive).SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray(); }
        public Component GetComponentInParent(Type t) { return SelfAndAncestors().Where(g => g.activeInHierarchy).SelectMany(g => g.Live(t)).FirstOrDefault(); }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Live(typeof(T))).Cast<T>().ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in SelfAndAncestors().ToList()) any |= Messages.Send(g, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in SelfAndDescendants(false).ToList()) any |= Messages.Send(g, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                var parts = name.Trim('/').Split('/');
                foreach (var g in EngineLoop.LiveObjects())
                {
                    if (!g.activeInHierarchy || g.name != parts[0] || (rooted && g.transform.parent != null)) continue;
                    var t = g.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineLoop.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
