// Stand-in for the Unity engine's Component and Behaviour (UnityEngine): link to the owning GameObject, shortcuts to its lookups and messages, enabled flag.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        internal static Component Create(Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw new ArgumentException("Cannot add component of type " + t);
            var c = (Component)Activator.CreateInstance(t, true);
            SerializedDefaults(c, 0);
            return c;
        }

        // As the engine's serializer does for a new component: serialized strings, arrays, lists
        // and [Serializable] classes left null get an empty value ("" / empty / a new instance).
        static void SerializedDefaults(object target, int depth)
        {
            if (depth > 7) return;
            for (var type = target.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(target) != null) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && !ft.IsGenericType && ft.IsSerializable && (ft.Namespace == null || !ft.Namespace.StartsWith("System")) && !typeof(Object).IsAssignableFrom(ft) && !ft.IsSubclassOf(typeof(Delegate)))
                    {
                        // A class with a params-only constructor (such as a curve) starts empty too.
                        var ctor = Array.Find(ft.GetConstructors(), k => k.GetParameters().Length == 0 || (k.GetParameters().Length == 1 && k.GetParameters()[0].IsDefined(typeof(ParamArrayAttribute), false)));
                        if (ctor == null) continue;
                        var args = ctor.GetParameters().Length == 0 ? new object[0] : new object[] { Array.CreateInstance(ctor.GetParameters()[0].ParameterType.GetElementType(), 0) };
                        var v = ctor.Invoke(args);
                        f.SetValue(target, v);
                        SerializedDefaults(v, depth + 1);
                    }
                }
        }

        // Called when the component becomes active with its GameObject (non-script components).
        internal virtual void EngineEnable() { }

        public GameObject gameObject { get { return go; } }
        /// <summary>
        /// In Unity a component always has a GameObject, but one made by Create has none until it
        /// is linked, so transform gives null and the tag, lookup and message shortcuts throw a
        /// NullReferenceException.
        /// </summary>
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }

        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(string typeName) { return go.GetComponent(typeName); }
        public Component[] GetComponents(Type t) { return go.GetComponents(t); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return go.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type t) { return go.GetComponentInParent(t); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                // Only script components react here. In Unity, switching off a built-in Behaviour
                // such as an AudioSource also stops its work, while in this stub only the flag
                // changes.
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && !isDestroyed && EngineLoop.suspendLifecycle == 0)
                {
                    if (value) EngineLoop.Awaken(mb); else EngineLoop.Disable(mb);
                }
            }
        }
    }
}
