/*
 * Single-instance holder of shared interface sound clips; Button plays HoverSound and ClickSound
 * through GUIAudio.Instance, so a GUIAudio has to exist before buttons are hovered or clicked.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class GUIAudio : MonoBehaviour
    {
        public AudioClip HoverSound;
        public AudioClip ClickSound;
        public AudioClip MovementConfirm;
        public AudioClip MovementSelect;

        void Awake()
        {
            Instance = this;
        }

        public static GUIAudio Instance { get; private set; }

        protected void OnDestroy()
        {
            Instance = null;
        }
    }
}
