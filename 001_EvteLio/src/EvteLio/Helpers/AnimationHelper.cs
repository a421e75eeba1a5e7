using UnityEngine;

namespace EvteLio.Helpers
{
    public static class AnimationHelper
    {
        /// <summary>
        /// Adds an event at the clip's end that calls handler with eventName, unless the clip
        /// already has that event there. By default it raises "AnimationEnd" to OnAnimationEvent.
        /// </summary>
        public static void AddEndEvent(this AnimationClip clip, string eventName = "AnimationEnd", string handler = "OnAnimationEvent")
        {
            foreach (AnimationEvent existing in clip.events)
            {
                if (existing.functionName == handler && existing.stringParameter == eventName && existing.time == clip.length)
                {
                    return;
                }
            }

            AnimationEvent endEvent = new AnimationEvent();
            endEvent.time = clip.length;
            endEvent.functionName = handler;
            endEvent.stringParameter = eventName;
            clip.AddEvent(endEvent);
        }
    }
}
