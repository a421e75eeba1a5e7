/*
 * Drives one save-slot entry in a menu, where labels show the mission name and last activity and
 * sprites give hover, press and selection feedback. Two state layers work together: ButtonState
 * (Active or Selected) toggles the collider, frame and highlight, while the private interactive
 * state (normal, hover, pressed) changes the sprites only while the button is Active. OnHover,
 * OnPress and OnClick update that interactive state and raise the assigned hover and release
 * ForwardEvents, passing this button as the argument.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class SaveSlotButton : MonoBehaviour
    {
    #region Unity editor-assignable fields
    
        [SerializeField] private UILabel lastActivityLabel;
        [SerializeField] private UILabel missionNameLabel;
        [SerializeField] private UISprite back;
        [SerializeField] private UISprite frame;
        [SerializeField] private UISprite hilight;
        [SerializeField] private ForwardEvent onHover;
        [SerializeField] private ForwardEvent onReleased;
    
    #endregion

    #region Constants
    
        public enum ButtonStates {Active, Selected}
        
    #endregion
    
    #region Mono

        /// <summary>
        /// Starts Active, so the collider is on and the frame and highlight are hidden until the
        /// pointer interacts.
        /// </summary>
        private void Start()
        {
            ButtonState = ButtonStates.Active;
        }

    #endregion
    
    #region Private
    
        private Button.ButtonState _interactiveState;
        private ButtonStates _state;
        int saveSlotNum;
    
        /// <summary>
        /// The setter drops every change while the button is Selected, so a selected slot keeps its
        /// look. Hover shows the highlight at full alpha, Pressed at half alpha, and Normal hides
        /// both frame and highlight.
        /// </summary>
        private Button.ButtonState interactiveState
        {
            get {return _interactiveState;}
            set
            {
                if (ButtonState != ButtonStates.Active) {return;}
                _interactiveState = value;
                if (_interactiveState == Button.ButtonState.Normal)
                {
                    frame.enabled = false;
                    hilight.enabled = false;
                }
                else if (_interactiveState == Button.ButtonState.Hover)
                {
                    frame.enabled = true;
                    hilight.enabled = true;
                    hilight.alpha = 1;
                }
                else if (_interactiveState == Button.ButtonState.Pressed)
                {
                    frame.enabled = true;
                    hilight.enabled = true;
                    hilight.alpha = 0.5f;
                }
            }
        }

    #endregion
    
    #region Public
    
        /// <summary>
        /// Active re-enables the collider and hides frame and highlight. Selected disables the
        /// collider, so the slot stops taking pointer input, and shows both sprites. The sprites
        /// are updated before the state is stored.
        /// </summary>
        public ButtonStates ButtonState
        {
            get {return _state;}
            set
            {
                if (value == ButtonStates.Active)
                {
                    GetComponent<Collider>().enabled = true;
                    frame.enabled = false;
                    hilight.enabled = false;
                }
                else if (value == ButtonStates.Selected)
                {
                    GetComponent<Collider>().enabled = false;
                    frame.enabled = true;
                    hilight.enabled = true;
                }
                _state = value;
            }
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public int SaveSlotNum {
            get
            {
                return saveSlotNum;
            }
            set
            {
                this.saveSlotNum = value;
            }
        }

        public string MissionName
        {
            set {missionNameLabel.text = value;}
        }

        public string LastActivity
        {
            set {lastActivityLabel.text = value;}
        }

        /// <summary>
        /// Lets other code subscribe to the release event, which OnClick raises with this button as
        /// the argument.
        /// </summary>
        public ForwardEvent OnReleased
        {
            get {return onReleased;}
        }
        
    #endregion

    #region Event Handlers
    
        /// <summary>
        /// Hover is ignored unless Active. Entering raises onHover as well as highlighting, while
        /// leaving only resets the visuals.
        /// </summary>
        private void OnHover(bool isOver)
        {
            if (ButtonState != ButtonStates.Active) {return;}
            
            if (isOver)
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
        /// Releasing goes back to Hover, not Normal. Both changes are dropped by the
        /// interactiveState setter when the button isn't Active.
        /// </summary>
        private void OnPress(bool isDown)
        {
            if (isDown)
                interactiveState = Button.ButtonState.Pressed;
            else
                interactiveState = Button.ButtonState.Hover;
        }
        
        /// <summary>
        /// There is no Active check here, so onReleased runs in either state. The reset to Normal
        /// is dropped by the setter when the button is Selected.
        /// </summary>
        private void OnClick()
        {
            interactiveState = Button.ButtonState.Normal;
            onReleased.Execute(this);
        }
    
    #endregion
    }
}
