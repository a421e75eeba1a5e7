// Stand-in for the Unity engine's base Object (UnityEngine): identity, destroy-aware null semantics, Destroy, Instantiate (deep hierarchy copy), Find.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }

    public class Object
    {
        static int nextId;
        int instanceId;
        string objName;
        internal bool isDestroyed;

        public virtual string name { get { return objName ?? ""; } set { objName = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { if (instanceId == 0) instanceId = ++nextId; return instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.isDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return GetInstanceID(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, t); }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here; in Unity, destroying an asset while it
        /// is false is refused with an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // As the engine does, only a root object is kept across scene loads.
            if (go != null && go.transform.parent == null) go.dontDestroy = true;
            else if (go != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects: " + go.name);
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return EngineLoop.FindAll(type, false).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineLoop.FindAll(typeof(T), false).Cast<T>().ToArray(); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, null, null, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, null, null, parent); }

        // Called by the engine when the object is copied by Instantiate, after field copy.
        internal virtual void AfterClone(Object source, Dictionary<object, object> map) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// Only the type's parameterless constructor runs here; Unity's CreateInstance also calls
        /// the new object's Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t, true); }
    }

    // Deep copy for Instantiate: hierarchy, components, field values; references inside the copy are remapped.
    static class Cloner
    {
        public static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                RunFieldInitializers(copy);
                var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
                CopyFields(original, copy, m, typeof(Object), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineLoop.suspendLifecycle++;
            GameObject root;
            try
            {
                root = CopyHierarchy(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var kv in map.ToList())
                {
                    if (kv.Key is Component sc && !(sc is Transform))
                    {
                        CopyFields(sc, kv.Value, map, typeof(Component), 0);
                        ((Component)kv.Value).AfterClone(sc, map);
                    }
                }
                if (parent != null) root.transform.SetParent(parent, false);
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
            }
            finally { EngineLoop.suspendLifecycle--; }
            EngineLoop.Activate(root);
            return (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true);
            go.activeSelf_ = src.activeSelf;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                RunFieldInitializers(nc);
                go.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var cg = CopyHierarchy(child.gameObject, map);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void RunFieldInitializers(object o)
        {
            var ctor = o.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) { try { ctor.Invoke(o, null); } catch (TargetInvocationException) { } }
        }

        static IEnumerable<FieldInfo> Fields(Type t, Type stopAt)
        {
            for (; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stopAt, int depth)
        {
            foreach (var f in Fields(src.GetType(), stopAt))
            {
                // Public readonly fields pass this filter and are written through
                // FieldInfo.SetValue, whereas Unity does not serialize readonly fields, so its
                // clones keep the value their initializer gave them.
                if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                // A field the engine does not serialize keeps the value its initializer gave the copy.
                if (!serialized && !f.FieldType.IsValueType) continue;
                // Value-type fields reach this line even when they are private and lack
                // SerializeField, so the source's value is carried over; in Unity such a field on
                // the clone keeps the value its initializer set.
                f.SetValue(dst, CopyValue(f.GetValue(src), map, serialized, depth));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool deep, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || t.IsValueType) return v;
            // A plain object reached twice maps to one shared copy here, whereas Unity's
            // serializer, outside SerializeReference, writes each occurrence inline, so the clone
            // gets separate instances.
            if (map.TryGetValue(v, out var done)) return done;
            if (depth > 8) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, deep, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var gd = t.GetGenericTypeDefinition();
                // Unity's serializer does not handle HashSet, Queue, Stack or Dictionary fields,
                // so a Unity clone keeps its initializer's value for them, while here their items
                // are copied.
                if (gd == typeof(List<>) || gd == typeof(HashSet<>) || gd == typeof(Queue<>) || gd == typeof(Stack<>))
                {
                    var items = ((IEnumerable)v).Cast<object>().Select(x => CopyValue(x, map, deep, depth + 1)).ToList();
                    if (gd == typeof(Stack<>)) items.Reverse();
                    var nl = Activator.CreateInstance(t);
                    map[v] = nl;
                    var add = t.GetMethod(gd == typeof(Queue<>) ? "Enqueue" : gd == typeof(Stack<>) ? "Push" : "Add");
                    foreach (var x in items) add.Invoke(nl, new[] { x });
                    return nl;
                }
                if (gd == typeof(Dictionary<,>))
                {
                    var nd = (IDictionary)Activator.CreateInstance(t);
                    map[v] = nd;
                    foreach (DictionaryEntry e in (IDictionary)v) nd[CopyValue(e.Key, map, deep, depth + 1)] = CopyValue(e.Value, map, deep, depth + 1);
                    return nd;
                }
            }
            // The copy keeps the value's runtime type; Unity's serializer, without
            // SerializeReference, stores a plain class field by its declared type, so a subclass
            // instance comes back as the base class in the clone.
            if (deep && (t.Attributes & TypeAttributes.Serializable) != 0 && t.IsClass && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                RunFieldInitializers(n);
                map[v] = n;
                CopyFields(v, n, map, typeof(object), depth + 1);
                return n;
            }
            return v;
        }
    }
}
