/*
 * A selectable list entry for one friend: it stores an id and an email, shows the profile name in
 * its label, and turns hover, press and click messages into frame and highlight changes. Two
 * layers of state drive the visuals. ButtonState (Active or Selected) decides whether input is
 * accepted at all. The private interactive state (normal, hover, pressed) changes only while the
 * button is Active. A click resets the visuals and then passes the button itself to the onReleased
 * forward event, whose listeners can read FriendId, Email or ProfileName.
 */
using System;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class FriendButton : MonoBehaviour
    {

        [SerializeField]
        private UILabel nameLabel;

        [SerializeField]
        private UISprite back;

        [SerializeField]
        private UISprite frame;

        [SerializeField]
        private UISprite hilight;

        [SerializeField]
        private ForwardEvent onHover;

        [SerializeField]
        private ForwardEvent onReleased;

        /// <summary>
        /// Holds the last hover or press visual that was applied; it stays unchanged while the
        /// button is Selected, because the setter below returns before storing.
        /// </summary>
        private Button.ButtonState _interactiveState;
        private ButtonStates _state;
        private int friendId;
        private String email;

        public enum ButtonStates
        {
            Active,
            Selected
        }

        /// <summary>
        /// Resets the button to Active on the first frame, so a Selected state assigned before
        /// Start is overwritten and the collider is enabled again.
        /// </summary>
        private void Start()
        {
            ButtonState = ButtonStates.Active;
        }

        private Button.ButtonState interactiveState
        {
            get
            {
                return _interactiveState;
            }
            // Each value shows or hides frame and hilight; Pressed shows the same overlays as
            // Hover but at half alpha (0.5 instead of 1).
            set
            {
                if (ButtonState != ButtonStates.Active)
                    return;
                _interactiveState = value;
                if (_interactiveState == Button.ButtonState.Normal)
                {
                    this.frame.enabled = false;
                    this.hilight.enabled = false;
                }

                if (_interactiveState == Button.ButtonState.Hover)
                {
                    this.frame.enabled = true;
                    this.hilight.enabled = true;
                    hilight.alpha = 1f;
                }

                if (_interactiveState == Button.ButtonState.Pressed)
                {
                    this.frame.enabled = true;
                    this.hilight.enabled = true;
                    hilight.alpha = 0.5f;
                }
            }
        }

        public ButtonStates ButtonState
        {
            get
            {
                return _state;
            }
            // Selected disables the collider, so the button stops receiving input, and shows both
            // overlays. It leaves hilight.alpha at whatever the last interactive state set, for
            // example 0.5 after a press.
            set
            {
                if (value == ButtonStates.Active)
                {
                    this.GetComponent<Collider>().enabled = true;
                    this.frame.enabled = false;
                    this.hilight.enabled = false;
                }
                else if (value == ButtonStates.Selected)
                {
                    this.GetComponent<Collider>().enabled = false;
                    this.frame.enabled = true;
                    this.hilight.enabled = true;
                }
                _state = value;
            }
        }

        public int FriendId {
            get {
                return friendId;
            }
            set {
                friendId = value;
            }
        }

        /// <summary>
        /// There is no backing field; the label's text is the stored value.
        /// </summary>
        public string ProfileName
        {
            get
            {
                return nameLabel.text;
            }
            set
            {
                nameLabel.text = value;
            }
        }

        public string Email {
            get {
                return email;
            }
            set {
                email = value;
            }
        }

        public ForwardEvent OnReleased {
            get {
                return onReleased;
            }
        }

        /// <summary>
        /// Only Active buttons react. Entering also notifies the onHover listeners with this
        /// button, and leaving just returns the visuals to Normal.
        /// </summary>
        private void OnHover(bool isOver)
        {
            if (ButtonState != ButtonStates.Active)
                return;
            if (isOver == true)
            {
                interactiveState = Button.ButtonState.Hover;
                onHover.Execute(this);
            }
            else
            {
                interactiveState = Button.ButtonState.Normal;
            }
        }

        /// <summary>
        /// This method does no Active check, but the interactiveState setter drops the change
        /// unless the button is Active; releasing shows Hover again.
        /// </summary>
        private void OnPress(bool isDown)
        {
            if (isDown == true)
            {
                interactiveState = Button.ButtonState.Pressed;
            }
            else
            {
                interactiveState = Button.ButtonState.Hover;
            }
        }

        /// <summary>
        /// The visuals return to Normal first; a listener that then sets Selected ends with the
        /// Selected overlays shown.
        /// </summary>
        private void OnClick()
        {
            interactiveState = Button.ButtonState.Normal;
            onReleased.Execute(this);
        }

    }
}
