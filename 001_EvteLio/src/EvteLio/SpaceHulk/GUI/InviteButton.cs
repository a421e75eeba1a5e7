/*
 * A selectable entry for one received invite: it holds an invite number and shows the sender name
 * and the last activity in two labels. ButtonState (Active or Selected) gates input, and the
 * private hover and press state changes the frame and highlight only while the button is Active. A
 * click resets the visuals and passes the button to the onReleased forward event, where a listener
 * can read InviteNum, FromName and LastActivity.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class InviteButton : MonoBehaviour
    {

        [SerializeField]
        private UILabel lastActivityLabel;

        [SerializeField]
        private UILabel fromLabel;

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
        /// Keeps its last value when a change is ignored, because the setter returns before storing
        /// while the button is not Active.
        /// </summary>
        private Button.ButtonState _interactiveState;
        private ButtonStates _state;
        private int inviteNum;

        public enum ButtonStates
        {
            Active,
            Selected
        }

        /// <summary>
        /// Forces Active on the first frame, overwriting a Selected state assigned between
        /// instantiation and Start.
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
            // Normal hides frame and hilight; Hover shows both at full alpha; Pressed shows both
            // at alpha 0.5.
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
            // Selected turns the collider off, which stops further hover and press input, and
            // shows both overlays at their current alpha. Active turns the collider back on and
            // hides them.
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

        public int InviteNum {
            get {
                return inviteNum;
            }
            set {
                inviteNum = value;
            }
        }

        /// <summary>
        /// Reads and writes fromLabel.text directly; there is no separate field.
        /// </summary>
        public string FromName
        {
            get
            {
                return fromLabel.text;
            }
            set
            {
                fromLabel.text = value;
            }
        }

        public string LastActivity {
            get {
                return lastActivityLabel.text;
            }
            set {
                lastActivityLabel.text = value;
            }
        }

        public ForwardEvent OnReleased {
            get {
                return onReleased;
            }
        }

        /// <summary>
        /// Selected buttons ignore hover. Entering also sends this button to the onHover listeners.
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
        /// Press and release are not checked here; the interactiveState setter drops them unless
        /// the button is Active. Releasing shows Hover again.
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
        /// Resetting before Execute means listeners see the button with Normal visuals; a listener
        /// that sets Selected then shows the Selected overlays.
        /// </summary>
        private void OnClick()
        {
            interactiveState = Button.ButtonState.Normal;
            onReleased.Execute(this);
        }

    }
}
