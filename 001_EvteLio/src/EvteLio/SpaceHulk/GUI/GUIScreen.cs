/*
 * Base class for a menu screen that moves through Out, TransitioningIn, In and TransitioningOut,
 * playing a transition-in or transition-out animation clip between them. Show and Hide each raise
 * GUIScreenManager.InTransition and add or remove the screen from the manager's current history
 * state. The clip's end event calls AnimationEndEventHandler, which starts
 * WaitBeforeContinuingState to settle the new state a frame later and lower the counter again.
 * Init must run before Show, and it needs GUIScreenManager.Instance whenever a clip falls back to
 * the manager's default. Subclasses hook in through the virtual On... methods.
 */
using UnityEngine;
using System;
using System.Collections;
using EvteLio.Helpers;

namespace EvteLio.SpaceHulk.GUI
{
    [RequireComponent(typeof(Animation))]
    public class GUIScreen : MonoBehaviour
    {
        [SerializeField]
        private AnimationClip transitionInAnim;
        [SerializeField]
        private AnimationClip transitionOutAnim;
        /// <summary>
        /// Guards Init, which both Awake and GUIScreenManager.Start call; screens that start
        /// inactive get no Awake and rely on the manager's call.
        /// </summary>
        private bool initted = false;

        protected void Awake()
        {
            Init();
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        /// <summary>
        /// Clips assigned in the inspector win. Otherwise the first animation state whose name
        /// contains TransitionIn or TransitionOut is used, and because of the else-if a single
        /// state fills at most one of the two.
        /// </summary>
        public void Init()
        {
            if (initted)
                return;
            initted = true;

            foreach (AnimationState animState in this.GetComponent<Animation>())
            {
                if (this.transitionInAnim == null && animState.name.Contains("TransitionIn"))
                {
                    this.transitionInAnim = animState.clip;
                }
                else if (this.transitionOutAnim == null && animState.name.Contains("TransitionOut"))
                {
                    this.transitionOutAnim = animState.clip;
                }
            }

            // When no state matched, the manager's default clip is added under a fixed name and
            // the clip is read back from that state.
            if (this.transitionInAnim == null)
            {
                GetComponent<Animation>().AddClip(GUIScreenManager.Instance.DefaultTransitionInAnimation, "transitionIn");
                this.transitionInAnim = GetComponent<Animation>()["transitionIn"].clip;
            }

            if (this.transitionOutAnim == null)
            {
                GetComponent<Animation>().AddClip(GUIScreenManager.Instance.DefaultTransitionOutAnimation, "transitionOut");
                this.transitionOutAnim = GetComponent<Animation>()["transitionOut"].clip;
            }

            if (this.transitionInAnim != null)
            {
                AnimationHelper.AddEndEvent(transitionInAnim, "AnimationEnd", "AnimationEndEventHandler");
            }

            if (this.transitionOutAnim != null)
            {
                AnimationHelper.AddEndEvent(transitionOutAnim, "AnimationEnd", "AnimationEndEventHandler");
            }

            // Init ends with the screen Out and its GameObject inactive, so a screen left active
            // in the scene is hidden during its own Awake.
            GetComponent<Animation>().playAutomatically = false;
            this.State = ScreenStates.Out;

            if(this.gameObject.activeSelf)
                this.gameObject.SetActive(false);
        }

        /// <summary>
        /// The sender string is ignored. The current state decides which settled state comes next,
        /// and in any other state the end event has no effect.
        /// </summary>
        private void AnimationEndEventHandler(string sender)
        {
            if (State == ScreenStates.TransitioningIn)
            {
                StartCoroutine(WaitBeforeContinuingState(ScreenStates.In));
            }
            else if (State == ScreenStates.TransitioningOut)
            {
                StartCoroutine(WaitBeforeContinuingState(ScreenStates.Out));
            }
        }

        /// <summary>
        /// Started on the manager, so it keeps running even if this screen's GameObject is
        /// deactivated meanwhile. It waits one frame after the time-0 sample in Show, then plays
        /// the clip and calls OnAfterShow.
        /// </summary>
        private IEnumerator StartTransitionInNextFrame()
        {
            yield return null;
            if(!this.gameObject.activeSelf)
                this.gameObject.SetActive(true);
            GetComponent<Animation>().Play(transitionInAnim.name);
            OnAfterShow();
        }

        public ScreenStates State
        {
            get;
            private set;
        }

        /// <summary>
        /// Ignored unless the screen is Out, so a repeat call, or a call during a transition,
        /// neither counts twice in InTransition nor re-adds the screen.
        /// </summary>
        public virtual void Show()
        {
            if (State != ScreenStates.Out)
                return;
            OnShowHandler();
            GUIScreenManager.Instance.InTransition++;
            this.State = ScreenStates.TransitioningIn;
            GUIScreenManager.Instance.AddScreenToState(this);
            if (transitionInAnim != null)
            {
                if (!this.gameObject.activeSelf)
                    this.gameObject.SetActive(true);
                // Poses the screen at the clip's start before Play runs on the next frame.
                GetComponent<Animation>().Sample(transitionInAnim.name, 0);
                GUIScreenManager.Instance.StartCoroutine(StartTransitionInNextFrame());
            }
            else
            {
                if (!this.gameObject.activeSelf)
                    this.gameObject.SetActive(true);
                OnAfterShow();
                StartCoroutine(WaitBeforeContinuingState(ScreenStates.In));
            }
        }

        /// <summary>
        /// Ignored unless the screen is In; a screen still transitioning in cannot be hidden until
        /// that transition ends.
        /// </summary>
        public virtual void Hide()
        {
            if (State != ScreenStates.In)
                return;
            OnHideHandler();
            GUIScreenManager.Instance.InTransition++;
            GUIScreenManager.Instance.RemoveScreenToState(this);
            this.State = ScreenStates.TransitioningOut;
            if (transitionOutAnim != null)
                GetComponent<Animation>().Play(transitionOutAnim.name);
            else
                StartCoroutine(WaitBeforeContinuingState(ScreenStates.Out));
        }

        protected virtual void OnShowHandler()
        {
        }

        protected virtual void OnAfterShow()
        {
        }

        protected virtual void OnHideHandler()
        {
        }

        /// <summary>
        /// Each Show or Hide that passes its guard is meant to end here once, which keeps
        /// InTransition balanced. For example, two screens showing take it 0→1→2 and then back to
        /// 0.
        /// </summary>
        private IEnumerator WaitBeforeContinuingState(ScreenStates newState)
        {
            GetComponent<Animation>().Stop();
            // After Stop has halted the clip, yield return 0 waits one frame, like yield return
            // null.
            yield return 0;
            this.State = newState;
            GUIScreenManager.Instance.InTransition--;

            if (newState == ScreenStates.In)
            {
                // After Stop, pins the screen to the in-clip at 1 before subclasses are told the
                // transition finished.
                GetComponent<Animation>().Sample(transitionInAnim.name, 1);
                OnTransitionInFinishHandler();
            }
            else if (newState == ScreenStates.Out)
            {
                OnTransitionOutFinishHandler();
                // The subclass callback runs before the GameObject is passed to
                // IngameGUIManager.SetActive with false.
                IngameGUIManager.SetActive(base.gameObject, false);
            }
        }

        protected virtual void OnTransitionOutFinishHandler()
        {
        }

        protected virtual void OnTransitionInFinishHandler()
        {
        }
    }
}
