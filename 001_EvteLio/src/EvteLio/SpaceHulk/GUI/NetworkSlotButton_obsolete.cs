/*
 * Drives the look of one slot button in a list of network game slots: three independent state
 * properties each switch sprites and labels when set, then store the new value. ButtonState
 * decides whether the slot takes input, and the private hover/press state only changes visuals
 * while ButtonState is Active. SlotDisplayState fills the info labels with fixed texts and may
 * reset TurnState. A click returns the look to Normal and passes this component to the onReleased
 * event.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace EvteLio.SpaceHulk.GUI
{
    public class NetworkSlotButton_obsolete : MonoBehaviour
    {
        public enum ButtonStates
        {
            Active,
            Selected,
        }


        public enum SlotDisplayStates
        {
            Empty,
            Pending,
            Running,
            Finished,
        }


        public enum TurnStates
        {
            Empty,
            YourTurn,
            OtherTurn,

        }

        /// <summary>
        /// The state setters use these sprite and label references with no null checks, so each
        /// must be assigned before the first state is set, which happens in Start.
        /// </summary>
        [SerializeField]
        private UISprite yourTurnIcon;
        [SerializeField]
        private UILabel statusLabel;
        [SerializeField]
        private UILabel lastActivityLabel;
        [SerializeField]
        private UILabel otherNameLabel;
        [SerializeField]
        private UILabel missionNameLabel;
        [SerializeField]
        private UISprite back;
        [SerializeField]
        private UISprite frame;
        [SerializeField]
        private UISprite hilight;

        /// <summary>
        /// Executed on click with this component as its argument.
        /// </summary>
        [SerializeField]
        private ForwardEvent onReleased;

        //simple button states
        private Button.ButtonState _interactiveState = Button.ButtonState.Normal;

        private TurnStates _turnState = TurnStates.Empty;
        private SlotDisplayStates _slotDisplayState = SlotDisplayStates.Empty;
        private ButtonStates _state = ButtonStates.Active;


        private void Start()
        {
            // Applies the Active visuals once at start-up, since the field initialiser only sets
            // _state and leaves the collider, sprites and label colour untouched.
            this.ButtonState = ButtonStates.Active;
        }


        private Button.ButtonState interactiveState
        {
            get { return _interactiveState; }
            set
            {
                // While Selected, hover and press changes are dropped entirely, including the
                // stored value, so the selected look is not overwritten.
                if (ButtonState != ButtonStates.Active)
                {
                    //diregard this
                    return;
                }

                _interactiveState = value;
                switch (_interactiveState)
                {
                    // Hover and Pressed both show frame and highlight and differ only in label
                    // colour and highlight alpha, 1 for hover and 0.5 for pressed; Normal hides
                    // the highlight without resetting its alpha.
                    case Button.ButtonState.Normal:
                        frame.enabled = false;
                        hilight.enabled = false;
                        statusLabel.color = MainMenuController.ColorButtonLabelNormal;
                        break;
                    case Button.ButtonState.Hover:
                        frame.enabled = true;
                        hilight.enabled = true;
                        statusLabel.color = MainMenuController.ColorButtonLabelHover;
                        hilight.alpha = 1f;

                        break;
                    case Button.ButtonState.Pressed:
                        frame.enabled = true;
                        hilight.enabled = true;
                        statusLabel.color = MainMenuController.ColorButtonLabelPressed;
                        hilight.alpha = 0.5f;


                        break;
                }
            }
        }

        public ButtonStates ButtonState
        {
            get { return _state; }
            set
            {
                // Switching back to Active resets the frame, highlight and label colour but not
                // _interactiveState, which keeps its last value until the next hover or press.
                switch (value)
                {
                    case ButtonStates.Active:
                        GetComponent<Collider>().enabled = true;
                        frame.enabled = false;
                        hilight.enabled = false;
                        statusLabel.color = MainMenuController.ColorButtonLabelNormal;
                        break;
                    case ButtonStates.Selected:
                        GetComponent<Collider>().enabled = false;
                        frame.enabled = true;
                        hilight.enabled = true;
                        statusLabel.color = MainMenuController.ColorButtonLabelSelected;
                        break;
                }

                _state = value;
            }
        }

        public TurnStates TurnState
        {
            get { return _turnState; }
            set
            {
                // Only YourTurn shows the icon; Empty and OtherTurn both hide it.
                switch (value)
                {
                    case TurnStates.Empty:
                        yourTurnIcon.enabled = false;
                        break;
                    case TurnStates.YourTurn:
                        yourTurnIcon.enabled = true;

                        break;
                    case TurnStates.OtherTurn:
                        yourTurnIcon.enabled = false;

                        break;
                }

                _turnState = value;
            }
        }

        public SlotDisplayStates SlotDisplayState
        {
            get { return _slotDisplayState; }
            set
            {
                // Empty and Finished also reset TurnState to Empty, hiding the turn icon; Pending
                // and Running keep the current TurnState, so it can be set before or after for
                // those.
                switch (value)
                {
                    case SlotDisplayStates.Empty:
                        TurnState = TurnStates.Empty;
                        missionNameLabel.text = String.Empty;
                        otherNameLabel.text = String.Empty;
                        lastActivityLabel.text = String.Empty;
                        statusLabel.text = "Create New";

                        break;
                    case SlotDisplayStates.Pending:
                        missionNameLabel.text = "random or name";
                        otherNameLabel.text = "random or name";
                        lastActivityLabel.text = "Timestamp";
                        statusLabel.text = "Pending Accept";
                        break;
                    case SlotDisplayStates.Running:
                        missionNameLabel.text = "Mission name";
                        otherNameLabel.text = "Other name";
                        lastActivityLabel.text = "Timestamp";
                        statusLabel.text = "Running";

                        break;
                    case SlotDisplayStates.Finished:
                        TurnState = TurnStates.Empty;
                        missionNameLabel.text = "Mission name";
                        otherNameLabel.text = "Other name";
                        lastActivityLabel.text = "Timestamp";
                        statusLabel.text = "Finished";
                        break;
                }

                _slotDisplayState = value;
            }
        }

        /// <summary>
        /// Write-only: the text goes straight to the label and is not kept, so a later
        /// SlotDisplayState change overwrites it; set these after SlotDisplayState.
        /// </summary>
        public string MissionName
        {
            set { missionNameLabel.text = value; }
        }

        public string OtherName
        {
            set { otherNameLabel.text = value; }
        }

        public string LastActivity
        {
            set { lastActivityLabel.text = value; }
        }

        /// <summary>
        /// Not read by this class itself.
        /// </summary>
        public int SlotId { get; set; }


        void OnHover(bool isOver)
        {
            if (ButtonState != ButtonStates.Active)
            {
                return;
            }
            if (isOver)
            {
                this.interactiveState = Button.ButtonState.Hover;
            }
            else
            {
                this.interactiveState = Button.ButtonState.Normal;
            }
        }

        void OnPress(bool isDown)
        {
            // No guard here; the interactiveState setter ignores presses while Selected. Release
            // returns to Hover, and OnClick then sets Normal.
            if (isDown == true)
            {
                interactiveState = Button.ButtonState.Pressed;
            }
            else
            {
                interactiveState = Button.ButtonState.Hover;
            }
        }

        void OnClick()
        {
            // The look is reset before the event fires, so a receiver that changes ButtonState,
            // for example to Selected, gets the last word on the visuals.
            interactiveState = Button.ButtonState.Normal;
            onReleased.Execute(this);
        }
    }
}
