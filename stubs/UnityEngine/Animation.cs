// Stand-in for the Unity engine's legacy Animation (UnityEngine): named states over clips, Play/CrossFade/queues, time stepping each frame and AnimationEvents dispatched to the object's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public string stringParameter { get; set; } = "";
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.RequireReceiver;
        public AnimationState animationState { get; internal set; }
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> evts = new List<AnimationEvent>();
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get { return evts.ToArray(); } set { evts.Clear(); if (value != null) evts.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) { if (evt != null) evts.Add(evt); }
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        internal bool fresh;
        WrapMode wrap;
        public AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode
        {
            get { return wrap != WrapMode.Default ? wrap : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner != null ? owner.wrapMode : WrapMode.Once; }
            set { wrap = value; }
        }
        internal AnimationState Copy(Animation newOwner) { return new AnimationState(name, clip) { owner = newOwner, speed = speed, wrap = wrap, layer = layer, weight = weight, time = time, enabled = enabled }; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        List<string> queue = new List<string>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// The culling type is kept but never read, so every enabled Animation is stepped each
        /// frame; Unity can skip animating off-screen objects under culling types other than
        /// AlwaysAnimate.
        /// </summary>
        public AnimationCullingType cullingType { get; set; }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public bool isPlaying { get { return states.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }

        public void AddClip(AnimationClip c, string newName)
        {
            if (c == null) return;
            RemoveClip(newName);
            states.Add(new AnimationState(newName, c) { owner = this });
        }
        /// <summary>
        /// The frame range is ignored and the whole clip is added, unlike Unity, which builds the
        /// new state from frames firstFrame to lastFrame only.
        /// </summary>
        public void AddClip(AnimationClip c, string newName, int firstFrame, int lastFrame) { AddClip(c, newName); }
        public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
        public void RemoveClip(AnimationClip c) { states.RemoveAll(s => s.clip == c); }

        AnimationState Resolve(string name)
        {
            var s = this[name];
            if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = this[name]; }
            return s;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            if (clip == null) return states.Count > 0 && Play(states[0].name, mode);
            return Play(clip.name, mode);
        }
        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        public bool Play(string name, PlayMode mode)
        {
            var s = Resolve(name);
            if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (var o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) Halt(o);
            if (!s.enabled) { s.enabled = true; s.fresh = true; if (s.speed < 0 && s.time == 0f) s.time = s.length; }
            s.weight = 1f;
            return true;
        }
        /// <summary>
        /// Unity blends weights over fadeLength; here any fade length is ignored and the named
        /// state starts at once, stopping others exactly as Play does.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
        public AnimationState CrossFadeQueued(string name) { return CrossFadeQueued(name, 0.3f, QueueMode.CompleteOthers); }
        public AnimationState CrossFadeQueued(string name, float fadeLength) { return CrossFadeQueued(name, fadeLength, QueueMode.CompleteOthers); }
        public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queueMode) { return CrossFadeQueued(name, fadeLength, queueMode, PlayMode.StopSameLayer); }
        /// <summary>
        /// Unity queues a separate clone of the state and returns that clone. Here the original
        /// state is returned and only its name is queued.
        /// </summary>
        public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queueMode, PlayMode mode)
        {
            var s = Resolve(name);
            if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return null; }
            if (queueMode == QueueMode.PlayNow || !isPlaying) { queue.Clear(); s.time = 0f; s.enabled = false; Play(name, mode); }
            else queue.Add(name);
            return s;
        }

        static void Halt(AnimationState s) { s.enabled = false; s.time = 0f; s.fresh = false; }
        public void Stop() { foreach (var s in states) Halt(s); queue.Clear(); }
        public void Stop(string name) { var s = this[name]; if (s != null) Halt(s); }
        public void Rewind() { foreach (var s in states) s.time = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
        /// <summary>
        /// This does nothing here; in Unity it applies the current time of every enabled state to
        /// the object's pose at once.
        /// </summary>
        public void Sample() { }
        // Poses the named state at the given time (the game calls this form to show a single frame).
        public void Sample(string name, float time) { var s = Resolve(name); if (s != null) s.time = time; }

        internal override void EngineEnable() { if (playAutomatically && clip != null && !isPlaying) Play(); }

        internal override void AfterClone(Object source, Dictionary<object, object> map)
        {
            var src = (Animation)source;
            states = src.states.Select(s => s.Copy(this)).ToList();
            queue = new List<string>(src.queue);
        }

        internal static void StepAll(float dt)
        {
            foreach (var a in EngineLoop.FindAll(typeof(Animation), false).Cast<Animation>().ToList())
                if (a.enabled && !a.isDestroyed) a.Step(dt);
        }

        void Step(float dt)
        {
            foreach (var s in states.ToList())
            {
                if (!s.enabled) continue;
                float len = s.length, prev = s.time, now = prev + dt * s.speed;
                bool incl = s.fresh, fwd = s.speed >= 0f;
                s.fresh = false;
                s.time = now;
                var mode = s.wrapMode;
                // PingPong wraps exactly like Loop here, jumping back to the start each cycle,
                // where Unity plays the clip forward and then backward.
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                {
                    if (len <= 0f) { if (incl) Fire(s, 0f, 0f, true); s.time = 0f; continue; }
                    while ((fwd ? s.time >= len : s.time < 0f) && s.enabled)
                    {
                        Fire(s, prev, fwd ? len : 0f, incl);
                        s.time += fwd ? -len : len; prev = fwd ? 0f : len; incl = true;
                    }
                    if (s.enabled) Fire(s, prev, s.time, incl);
                }
                else if (fwd)
                {
                    if (prev <= len) Fire(s, prev, Math.Min(now, len), incl);
                    if (mode != WrapMode.ClampForever && now >= len && s.enabled && s.time == now) Halt(s);
                }
                else
                {
                    if (prev >= 0f) Fire(s, Math.Min(prev, len), Math.Max(now, 0f), incl);
                    if (mode != WrapMode.ClampForever && now <= 0f && s.enabled && s.time == now) Halt(s);
                }
                if (isDestroyed) return;
            }
            if (queue.Count > 0 && !isPlaying)
            {
                var next = queue[0];
                queue.RemoveAt(0);
                Play(next);
            }
        }

        // Fires the clip's events whose time lies between from and to (in play direction); from is inclusive on the first step.
        void Fire(AnimationState s, float from, float to, bool inclusive)
        {
            if (s.clip == null) return;
            bool fwd = to >= from;
            var evts = fwd ? s.clip.events.OrderBy(e => e.time) : s.clip.events.OrderByDescending(e => e.time);
            foreach (var e in evts)
            {
                bool inRange = fwd ? (inclusive ? e.time >= from : e.time > from) && e.time <= to
                                   : (inclusive ? e.time <= from : e.time < from) && e.time >= to;
                if (!inRange) continue;
                e.animationState = s;
                if (!Messages.SendEvent(gameObject, e) && e.messageOptions == SendMessageOptions.RequireReceiver)
                    Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + s.name + "' has no receiver!");
                if (!s.enabled || isDestroyed || gameObject == null || !gameObject.activeInHierarchy) return;
            }
        }
    }
}
