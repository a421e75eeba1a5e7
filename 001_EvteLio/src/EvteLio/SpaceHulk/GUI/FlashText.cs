/*
 * Drives a label's alpha through a repeating cycle of inactive, fade-in, active and fade-out
 * phases, one flash per cycle. The owner must call Update once per frame. Update adds
 * Time.deltaTime to a single timer, and each phase resets that timer to zero when it hands over to
 * the next phase. A new instance starts in the inactive phase, so the first fade-in waits
 * inactiveTime.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI {
    public class FlashText {
        #region Enumerations
        private enum FlashStates {
            FADE_IN,
            FADE_OUT,
            ACTIVE,
            INACTIVE
        }
        #endregion

        #region Fields
        private int numberOfFlashes = 1;
        private float elapsedTime;
        private int timesFlashed;
        private UILabel label;
        private FlashStates currentState;
        private float minAlpha;
        private float maxAlpha;
        
        private float activeTime;
        private float inactiveTime;
        private float fadeinTime;
        private float fadeOutTime;
        #endregion

        #region Methods
        public FlashText(UILabel aLabel, int aNumberOfFlashes, float aMinAlpha, float aMaxAlpha, float aActiveTime, float aInactiveTime, float aFadeInTime, float aFadeOutTime) {
            this.elapsedTime = 0.0f;
            this.currentState = FlashStates.INACTIVE;
            this.label = aLabel;
            this.minAlpha = aMinAlpha;
            this.maxAlpha = aMaxAlpha;
            this.activeTime = aActiveTime;
            this.inactiveTime = aInactiveTime;
            this.fadeinTime = aFadeInTime;
            this.fadeOutTime = aFadeOutTime;
            this.numberOfFlashes = aNumberOfFlashes;
        }

        public bool Update() {
            this.elapsedTime += Time.deltaTime;
            switch (this.currentState) {
            case FlashStates.FADE_IN:
                this.FadeIn();
                break;
            case FlashStates.FADE_OUT:
                this.FadeOut();
                break;
            case FlashStates.ACTIVE:
                this.Active();
                break;
            case FlashStates.INACTIVE:
                this.Inactive();
                break;
            }

            // A flash is counted only when its fade-out ends. For example, with two flashes Update
            // returns true on the frame the second fade-out finishes. At that point the state is
            // INACTIVE and the timer is zero, so later calls start a new run.
            if (this.timesFlashed >= this.numberOfFlashes) {
                this.timesFlashed = 0;
                return true;
            }

            return false;
        }

        private void FadeIn() {
            // The Lerp weight is elapsed time over duration. For example, fadeinTime 0.5 and
            // elapsed 0.25 give the midpoint between minAlpha and maxAlpha. A duration of zero
            // goes straight to the next phase without dividing. On the frame the phase ends, alpha
            // is not set again, so it keeps its last interpolated value.
            if (this.elapsedTime < this.fadeinTime) {
                this.label.alpha = Mathf.Lerp(this.minAlpha, this.maxAlpha, this.elapsedTime / this.fadeinTime);
            } else {
                this.elapsedTime = 0.0f;
                this.currentState = FlashStates.ACTIVE;
            }
        }

        private void FadeOut() {
            if (this.elapsedTime < this.fadeOutTime) {
                // The fade runs in reverse, from maxAlpha toward minAlpha. It follows the same
                // timing rules as FadeIn.
                this.label.alpha = Mathf.Lerp(this.maxAlpha, this.minAlpha, this.elapsedTime / this.fadeOutTime);
            } else {
                this.elapsedTime = 0.0f;
                this.currentState = FlashStates.INACTIVE;
                this.timesFlashed++;
            }
        }

        private void Active() {
            if (this.elapsedTime >= this.activeTime) {
                this.elapsedTime = 0.0f;
                this.currentState = FlashStates.FADE_OUT;
            }
        }

        private void Inactive() {
            if (this.elapsedTime >= this.inactiveTime) {
                this.elapsedTime = 0.0f;
                this.currentState = FlashStates.FADE_IN;
            }
        }
        #endregion
    }
}
