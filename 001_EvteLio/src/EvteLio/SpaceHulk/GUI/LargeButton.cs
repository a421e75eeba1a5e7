/*
 * Large NGUI button that fades a highlight sprite by its hover and press state, greys out and
 * stops taking clicks when inactive, and plays hover and click sounds. It fires its onReleased
 * event on a click or on a gamepad button. State sets a target alpha, and LateUpdate eases the
 * highlight toward it, capped by the global flicker value.
 */
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using EvteLio.SpaceHulk.GUI;

namespace EvteLio.SpaceHulk.GUI
{
    public class LargeButton : MonoBehaviour
    {        
        [SerializeField]
        private UISprite icon;
        [SerializeField]
        private UISprite hilight;
        [SerializeField]
        private UILabel label;

        [SerializeField]
        private Button.ButtonState _state;

        /// <summary>
        /// Normal targets alpha 0, Hover 1 and Pressed 0.3. Only Pressed sets the sprite at once;
        /// the others are reached over several frames by LateUpdate.
        /// </summary>
        public Button.ButtonState State
        {
            get { return _state; }
            set
            {
                if(value == Button.ButtonState.Normal)
                {
                    hilightTargetAlpha = 0;
                }
                else if(value == Button.ButtonState.Hover)
                {
                    hilightTargetAlpha = 1;
                }
                else if(value == Button.ButtonState.Pressed)
                {
                    hilightTargetAlpha = .3f;
                    hilight.alpha = hilightTargetAlpha; //Immediate effect when pressing
                }

                _state = value;
            }
        }

        [SerializeField]
        private bool _active = true;

        [SerializeField]
        private BlinkSprite blinkSprite;

        [SerializeField]
        private KeyCombination HotkeyCombo;

        private GamepadController pad;

        [SerializeField]
        private ForwardEvent onReleased;

        public Controls.Button HotkeyGamePad;
        public bool useGamePad = false;

        public GameObject[] ExecuteIfIsEnable;

        private float hilightTargetAlpha;

        /// <summary>
        /// Disabling also turns off the collider, so NGUI stops sending hover and click events. It
        /// resets the state to Normal, halves the icon and label alpha and clears the highlight
        /// instantly.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set 
            { 
                GetComponent<Collider>().enabled = value;
                _active = value;
                if(value == false)
                {
                    State = Button.ButtonState.Normal;
                    icon.alpha = .5f;
                    label.alpha = .5f;
                    hilightTargetAlpha = hilight.alpha = 0;
                }
                else
                {
                    icon.alpha = 1;
                    label.alpha = 1;
                    // Reapplies the stored state to refresh the highlight target; after a disable
                    // that state is Normal.
                    State = _state;
                }
            }
        }

        /// <summary>
        /// Applies the serialized state and active flag through their setters, so the sprites match
        /// them from the first frame.
        /// </summary>
        void Start()
        {
            State = _state;
            Active = _active;
            pad = GamepadController.Instance;
        }

        void OnHover(bool isOver)
        {
            if(!Active) return;
            if(isOver)
            {
                State = Button.ButtonState.Hover;
                NGUITools.PlaySound(GUIAudio.Instance.HoverSound, 
                    SystemSettings.Instance.SfxVolume);            
            }
            else
            {
                State = Button.ButtonState.Normal;
            }

        }

        /// <summary>
        /// The press state follows the pointer; a pending Button.skipNextEvent suppresses the
        /// change.
        /// </summary>
        void OnPress(bool isDown)
        {
            if(Button.skipNextEvent == true) return;
            if(isDown)
            {
                State = Button.ButtonState.Pressed;
            }
            else
            {
                State = Button.ButtonState.Hover;
            }
        }

        void OnClick()
        {
            if(!Active) return;
            NGUITools.PlaySound(GUIAudio.Instance.ClickSound, 
                SystemSettings.Instance.SfxVolume);            
            onReleased.Execute(this);
        }

        void LateUpdate()
        {
            // The target is the global flicker value clamped to the range 0 to hilightTargetAlpha.
            // With target 1 and flicker 0.8, the alpha closes a fraction 2 times deltaTime of the
            // gap to 0.8 each frame.
            float target = Mathf.Clamp(GUIGlobalColorManager.Instance.HilightFlickerValue, 0, hilightTargetAlpha);
            hilight.alpha = Mathf.Lerp(hilight.alpha, target, Time.deltaTime * 2f);
        }

        void OnEnable()
        {
            // A Hover state left over from before the object was disabled is dropped when it is
            // enabled again.
            if(State == Button.ButtonState.Hover)
            {
                State = Button.ButtonState.Normal;
            }
        }

        void Update()
        {
            if(!Active || !gameObject.activeInHierarchy) return;

            // With exactly two entries, the gamepad hotkey is ignored while the first object is
            // inactive and the second is active.
            if(ExecuteIfIsEnable.Length == 2 && !ExecuteIfIsEnable[0].activeInHierarchy && ExecuteIfIsEnable[1].activeInHierarchy) return;

            // Fires whenever IsPressed reports true for the current controller; pad is set in
            // Start.
            if(useGamePad && pad.IsPressed(HotkeyGamePad, ControllerDirector.Instance.CurrentController))
            {
                onReleased.Execute(this);
            }
        }
    }
}
