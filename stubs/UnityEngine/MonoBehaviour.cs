// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): coroutines, Invoke timers, print; yield instructions; name-based message dispatch by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enabledState;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return StartCoroutine(e, methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            // A null routine throws ArgumentNullException in this stub, whereas Unity throws a
            // NullReferenceException for it.
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var c = new Coroutine(this, routine, methodName);
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.root == routine).ToList()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; root = routine; this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            var w = waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (yieldFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= resumeAt;
            if (w is Coroutine c) return c.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            return true;
        }

        internal void Step()
        {
            while (stack.Count > 0 && !done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { EngineLoop.Report(e); break; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                waitFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    // Name-based dispatch of messages (SendMessage, lifecycle calls, animation events) over every component of a GameObject.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] All(Type t, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((t, name), out var ms)) return ms;
                var list = new List<MethodInfo>();
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    list.AddRange(bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition() && o.GetParameters().Length == m.GetParameters().Length)));
                return cache[(t, name)] = list.ToArray();
            }
        }

        internal static MethodInfo Find(Type t, string name, object arg)
        {
            var ms = All(t, name);
            if (arg != null)
            {
                var one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
                if (one != null) return one;
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && arg == null && !m.GetParameters()[0].ParameterType.IsValueType);
        }

        internal static MethodInfo Lifecycle(Type t, string name) { return All(t, name).FirstOrDefault(m => m.GetParameters().Length == 0); }

        internal static bool Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                var r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { EngineLoop.Report(e); }
            return true;
        }

        // Animation events: the argument is chosen by the receiving method's parameter type.
        internal static bool SendEvent(GameObject go, AnimationEvent e)
        {
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (c.isDestroyed || !(c is MonoBehaviour)) continue;
                foreach (var m in All(c.GetType(), e.functionName))
                {
                    var ps = m.GetParameters();
                    object arg = null;
                    if (ps.Length == 1)
                    {
                        var pt = ps[0].ParameterType;
                        if (pt == typeof(AnimationEvent)) arg = e;
                        else if (pt == typeof(string)) arg = e.stringParameter;
                        else if (pt == typeof(int)) arg = e.intParameter;
                        else if (pt == typeof(float)) arg = e.floatParameter;
                        else if (typeof(Object).IsAssignableFrom(pt)) arg = e.objectReferenceParameter;
                        else continue;
                    }
                    any |= Invoke(c, m, arg);
                    break;
                }
            }
            return any;
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            if (!go.activeInHierarchy) return false;
            foreach (var c in go.components.ToArray())
            {
                if (c.isDestroyed || !(c is MonoBehaviour)) continue;
                var m = Find(c.GetType(), name, arg);
                if (m != null) any |= Invoke(c, m, arg);
            }
            return any;
        }
    }
}
