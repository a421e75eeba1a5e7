/*
 * Implements an NGUI-driven button that turns hover and press messages, keyboard combos and
 * gamepad input into ForwardEvent callbacks, along with two small serializable input checkers.
 * Button keeps one visual state. Every setter that changes selection, inactivity, toggling or
 * blinking reassigns ViewState to itself, so the icon offset, frame, alpha and help-image tint are
 * recomputed from the current flags. Start finds the outer frame corners, the gamepad controller
 * and the blink sprite, and registers buttons that have a help text key with the GUI manager,
 * which OnDestroy undoes. KeyCombination matches a configured key plus an exact modifier state,
 * and GamePadKey polls a named input button in editor or debug builds only.
 */
using Controls;
using EvteLio.SpaceHulk.GUI;
using System.Xml.Serialization;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Shared across every Button: when set, the next OnPress call on any button that gets past
        /// the inactive and selected checks is swallowed and the flag is cleared.
        /// </summary>
        public static bool skipNextEvent = false;

        /// <summary>
        /// Pressed is entered only by OnPress(true). It is left by a release, a hover change or a
        /// gamepad event, while Hover and Normal follow OnHoverHandler.
        /// </summary>
        public enum ButtonState { Normal, Hover, Pressed };

        [SerializeField]
        private GameObject iconContainer;
        [SerializeField]
        private GameObject outerFrameContainer;
        [SerializeField]
        protected UISprite icon;
        [SerializeField]
        protected UISprite frame;
        [SerializeField]
        private UISprite background;
        [SerializeField]
        protected UILabel hintLabel;
        [SerializeField]
        protected UISprite hintBack;

        /// <summary>
        /// Parent of the hotkey hint. Start hides it unless hints are always shown for a bound key,
        /// and it is the transform onTooltip passes to Tooltip.Show.
        /// </summary>
        public Transform HintContainer;
        protected BlinkSprite blinkSprite;
        /// <summary>
        /// Cached in Start and polled by Update for the gamepad hotkeys.
        /// </summary>
        private GamepadController pad;

        [SerializeField]
        protected string TooltipText;
        public KeyCombination HotkeyCombo;
        public ForwardEvent onReleased;
        public ForwardEvent onRollIn;
        public ForwardEvent onRollOut;
        public ForwardEvent onButtonDown;
        public ForwardEvent onButtonUp;

        public bool useGamePadButton;
        public Controls.Button HotkeyGamePadButton;
        public bool useGamePadAxis;
        public Controls.Axis HotkeyGamePadAxis;
        /// <summary>
        /// Passed with AxisTolerance to the controller's axis IsPressed and IsReleased checks to
        /// choose which axis direction acts as the hotkey.
        /// </summary>
        public bool PositiveAxis = true;
        public float AxisTolerance = 0.3f;
        /// <summary>
        /// When set, Update ignores gamepad hotkeys while InputManager reports its selector as
        /// blocked.
        /// </summary>
        public bool BlockWhenSelecAction;

        [SerializeField]
        protected bool alwaysShowHints = false;
        [SerializeField]
        protected bool isToggleButton = false;
        [SerializeField]
        protected Vector3 selectedOffset = new Vector3(0,5,0);
        [SerializeField]
        protected bool selected;
        [SerializeField]
        protected bool inactive = false;
        /// <summary>
        /// Last value assigned through ViewState; setters reassign it to reapply visuals without
        /// changing the state.
        /// </summary>
        protected ButtonState _viewState;

        private bool isOver = false;
        UISprite[] outerFrameSprites;
        /// <summary>
        /// Deadline one second after the latest press. A release fires onReleased only before this
        /// time, so a press held longer than a second produces no click.
        /// </summary>
        private float showToolTipFromTime;

        /// <summary>
        /// Corner sprites of the outer frame, found by name in Start and pushed outward each frame
        /// in LateUpdate while selected.
        /// </summary>
        Transform outerFrameTL;
        Transform outerFrameTR;
        Transform outerFrameBL;
        Transform outerFrameBR;

        [SerializeField]
        private string helpTextKey;

        public UISprite helpImage;
        public UISprite helpImageAlternative;

        public int ListPriority;

        protected virtual void Start()
        {
            // Corner transforms are picked by the child sprite names ul, ur, ll and lr; any corner
            // whose name is absent stays null.
            if (outerFrameContainer)
            {
                outerFrameSprites = outerFrameContainer.GetComponentsInChildren<UISprite>();
                foreach (UISprite sprite in outerFrameSprites)
                {
                    if (sprite.name == "ul")
                        outerFrameTL = sprite.transform;
                    else if (sprite.name == "ur")
                        outerFrameTR = sprite.transform;
                    else if (sprite.name == "ll")
                        outerFrameBL = sprite.transform;
                    else if (sprite.name == "lr")
                        outerFrameBR = sprite.transform;
                }
            }  
            pad = GamepadController.Instance;
            // Blink does nothing when the icon carries no BlinkSprite.
            blinkSprite = icon.GetComponent<BlinkSprite>();
            // The hint label gets the hotkey text, such as Ctrl+S, only when hints are always
            // shown and a key is bound; in every other case the whole hint container is
            // deactivated.
            if (alwaysShowHints && HotkeyCombo.Key != KeyCode.None)
            {
                if (hintLabel != null)
                    hintLabel.text = HotkeyCombo.HotKeyString();
            }
            else
            {
                if (HintContainer != null)
                    HintContainer.gameObject.SetActive(false);
            }

            // Reapplies the serialized state so the icon offset, frame and alpha match the
            // inspector flags from the first frame.
            ViewState = ViewState;

            // Only buttons with a help text key register with the GUI manager.
            if (!string.IsNullOrEmpty(HelpTextKey))
            {
                Manager.GUIManager.RegisterHotKey(this);
            }
        }

        protected void OnDestroy()
        {
            // Skips unregistering when no GUI manager exists.
            if (Manager.GUIManager == null)
                return;

            Manager.GUIManager.UnregisterHotKey(this);
        }

        public virtual string ToolTipText
        {
            get
            {
                return TooltipText;
            }

            set
            {
                TooltipText = value;
            }
        }

        public bool IsToggleButton
        {
            get
            {
                return isToggleButton;
            }

            set
            {
                isToggleButton = value;
                ViewState = ViewState;
            }
        }

        public bool Selected
        {
            get
            {
                return selected;
            }

            set
            {
                selected = value;
                // Corner sprites are enabled only while selected. ViewState repeats this for
                // active buttons, but only this setter also applies it while the button is
                // inactive.
                if (outerFrameSprites != null)
                {
                    foreach (UISprite sprite in outerFrameSprites)
                        sprite.enabled = value;
                }
                ViewState = ViewState;
            }
        }

        public bool ButtonActive
        {
            get
            {
                return !Inactive;
            }
            set
            {
                Inactive = !value;
            }
        }

        /// <summary>
        /// Changing inactivity reapplies the current state. Inactive buttons drop the icon offset
        /// and, unless selected, fade the icon to half alpha and grey the help images.
        /// </summary>
        public virtual bool Inactive
        {
            get
            {
                return inactive;
            }
            set
            {
                inactive = value;
                ViewState = _viewState;
            }
        }

        public virtual string Icon
        {
            get
            {
                return icon.spriteName;
            }
            set
            {
                icon.spriteName = value;
            }
        }

        /// <summary>
        /// The value is stored unchanged even while the button is inactive, so a Hover set on an
        /// inactive button is still the state reapplied when it becomes active again.
        /// </summary>
        public virtual ButtonState ViewState
        {
            get
            {
                return _viewState;
            }

            set
            {
                ButtonState state = value;

                // Active buttons lift the icon when selected or hovered and show the outer frame
                // only when selected. A Pressed state with no selection leaves the icon at rest.
                if (!Inactive)
                {
                    if (selected || state == ButtonState.Hover)
                    {
                        if (iconContainer) iconContainer.transform.localPosition = selectedOffset;
                    }
                    else 
                    {
                        if (iconContainer) iconContainer.transform.localPosition = new Vector3(0, 0, 0);
                    }

                    if (outerFrameSprites != null)
                    {
                        foreach (UISprite sprite in outerFrameSprites)
                            sprite.enabled = selected;
                    }
                }
                else
                {
                    if (iconContainer) iconContainer.transform.localPosition = new Vector3(0, 0, 0);
                }

                // Selection keeps an inactive button at full alpha with white help images, but the
                // frame still follows inactivity. Example: inactive and selected gives frame off
                // and alpha 1; inactive and unselected gives frame off, alpha 0.5 and help images
                // at 100/255 grey.
                if (Inactive == false || Selected)
                {
                    if (frame != null) frame.enabled = !Inactive;
                    icon.alpha = 1.0f;

                    if (helpImage != null)
                        helpImage.color = Color.white;

                    if (helpImageAlternative != null)
                        helpImageAlternative.color = Color.white;
                }
                else 
                {
                    if (frame != null) frame.enabled = !Inactive;
                    icon.alpha = 0.5f;

                    if (helpImage != null)
                        helpImage.color = new Color(100.0f / 255.0f, 100.0f / 255.0f, 100.0f / 255.0f);

                    if (helpImageAlternative != null)
                        helpImageAlternative.color = new Color(100.0f / 255.0f, 100.0f / 255.0f, 100.0f / 255.0f);
                }

                _viewState = value;
            }
        }

        public bool Visible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                NGUITools.SetActive(gameObject, value);
            }
        }

        public bool Blink
        {
            get
            {
                return blinkSprite != null && blinkSprite.enabled;
            }
            set
            {
                if (blinkSprite == null)
                    return;
                // Turning blink off reapplies the state so ViewState's alpha and colours are set
                // again after blinking stops; turning it on only enables the component.
                if (!value && blinkSprite.enabled)
                {
                    blinkSprite.enabled = false;
                    ViewState = ViewState;
                }
                else if (value && !blinkSprite.enabled)
                {
                    blinkSprite.enabled = true;
                }
            }
        }

        public string HelpTextKey
        {
            get
            {
                return helpTextKey;
            }
        }

        public bool AlwaysShowHint
        {
            get
            {
                return alwaysShowHints;
            }
        }

        /// <summary>
        /// OnHover is the message NGUI sends when the pointer enters or leaves; it forwards to
        /// OnHoverHandler, which is public so it can also be called directly.
        /// </summary>
        public void OnHover(bool isOver)
        {
            OnHoverHandler(isOver);
        }

        public void OnHoverHandler(bool isOver)
        {
            this.isOver = isOver;
            // A selected non-toggle button is locked: hover, press and gamepad input are all
            // ignored until it is deselected. isOver is recorded before this check, so a later
            // release still knows whether the pointer is over the button.
            if (!IsToggleButton && Selected)
                return;
            if (isOver)
            {
                ViewState = ButtonState.Hover;
                // Inactive buttons still change view state on hover, but they play no sound and
                // fire no roll events.
                if (!Inactive)
                {
                    NGUITools.PlaySound(GUIAudio.Instance.HoverSound, SystemSettings.Instance.SfxVolume);
                    onRollIn.Execute(this);
                }
            }
            else
            {
                ViewState = ButtonState.Normal;
                if (!Inactive)
                {
                    onRollOut.Execute(this);
                }
            }
        }

        public void ExecuteOnReleased()
        {
            onReleased.Execute(this);
        }

        public void OnPress(bool isDown)
        {
            if(Inactive)
                return;
            if (!IsToggleButton && Selected)
                return;

            if (skipNextEvent)
            {
                skipNextEvent = false; //Problem with notification popup crashing
                return;
            }

            if (ViewState == ButtonState.Pressed && isDown)
                return; //Filter out early mouse move events. OnPress can be called multiple times within the same mouse hovers

            // A release is ignored unless this button accepted the matching press.
            if (ViewState != ButtonState.Pressed && !isDown)
                return;

            if (isDown)
            {
                // Starts the one-second click window that is checked on release.
                showToolTipFromTime = Time.realtimeSinceStartup + 1.0f;
                ViewState = ButtonState.Pressed;
                onButtonDown.Execute(this);
            }
            else
            {
                // onButtonUp fires on every accepted release, before the state returns to Normal.
                // onReleased also needs the pointer over the button or touch input, and the
                // release must come within one second of the press. Example: a press at 10.0 s and
                // a release over the button at 10.6 s plays the click and fires onReleased; a
                // release at 11.2 s fires only onButtonUp.
                onButtonUp.Execute(this);
                ViewState = ButtonState.Normal;
                if ((isOver || (UICamera.current != null && UICamera.current.useTouch)) //Workaround to activate hotkeys on touch screen devices
                    && showToolTipFromTime > Time.realtimeSinceStartup && showToolTipFromTime < float.MaxValue)
                {
                    NGUITools.PlaySound(GUIAudio.Instance.ClickSound, SystemSettings.Instance.SfxVolume);
                    onReleased.Execute(this);
                }
            }
        }

        public void OnTooltip(bool show)
        {
            onTooltip(show);
        }

        /// <summary>
        /// Virtual hook behind NGUI's OnTooltip message; the base version passes ToolTipText and
        /// HintContainer to Tooltip.Show.
        /// </summary>
        protected virtual void onTooltip(bool show)
        {
            if (show)
            {
                Tooltip.Show(ToolTipText, HintContainer);
            }
            else
            {
                Tooltip.Hide();              
            }
        }

        /// <summary>
        /// A hotkey counts as shown only for an enabled component whose object is active in the
        /// hierarchy.
        /// </summary>
        public bool ShouldShowHotKey()
        {
            if (!enabled)
                return false;
            if (!gameObject.activeInHierarchy)
                return false;
            return true;
        }

        void Update()
        {
            // Gamepad hotkeys are polled only for active buttons with a gamepad button or axis
            // enabled, and the same selected lock as mouse input applies.
            if (Inactive || (!useGamePadButton && !useGamePadAxis))
                return;
            if (!IsToggleButton && Selected)
                return;
            if (BlockWhenSelecAction && InputManager.Instance.BlockSelector)
                return;

            // A gamepad press fires onReleased and then onButtonDown in the same frame, so the
            // action runs on press, whereas the mouse path fires onReleased on release; a gamepad
            // release fires onButtonUp. With both button and axis enabled, each source fires its
            // own events, so the callbacks can run twice in one frame.
            if (useGamePadButton && pad.IsPressed(HotkeyGamePadButton, ControllerDirector.Instance.CurrentController))
            {
                ViewState = ButtonState.Normal;
                onReleased.Execute(this);
                onButtonDown.Execute(this);
            }
            if (useGamePadAxis && pad.IsPressed(HotkeyGamePadAxis, PositiveAxis, AxisTolerance, ControllerDirector.Instance.CurrentController))
            {
                ViewState = ButtonState.Normal;
                onReleased.Execute(this);
                onButtonDown.Execute(this);
            }
            if (useGamePadButton && pad.IsReleased(HotkeyGamePadButton, ControllerDirector.Instance.CurrentController))
            {
                ViewState = ButtonState.Normal;
                onButtonUp.Execute(this);
            }
            if (useGamePadAxis && pad.IsReleased(HotkeyGamePadAxis, PositiveAxis, AxisTolerance, ControllerDirector.Instance.CurrentController))
            {
                ViewState = ButtonState.Normal;
                onButtonUp.Execute(this);
            }
        }

        protected virtual void LateUpdate()
        {
            // While selected, the frame corners move outward with the shared scale curve. Example:
            // ScaleProgress 2 puts the top-left corner at (-9, 9) and the bottom-right at (45,
            // -45).
            if (Selected)
            {
                float scaleProgress = GUIGlobalColorManager.Instance.ScaleProgress;
                // Skips when Start found no bottom-left corner.
                if (outerFrameBL == null)
                    return;

                outerFrameTL.localPosition = new Vector3(-7.0f - scaleProgress, +7.0f + scaleProgress, 0.0f);
                outerFrameTR.localPosition = new Vector3(43.0f + scaleProgress, +7.0f + scaleProgress, 0.0f);
                outerFrameBR.localPosition = new Vector3(43.0f + scaleProgress, -43.0f - scaleProgress, 0.0f);
                outerFrameBL.localPosition = new Vector3(-7.0f - scaleProgress, -43.0f - scaleProgress, 0.0f);
            }
        }
    }

    /// <summary>
    /// Serializable so Button can expose it in the inspector; HotKeyString produces the text Start
    /// puts into the hint label.
    /// </summary>
    [System.Serializable]
    public class KeyCombination
    {
        public bool AltDown;
        public bool CtrlDown;
        public bool ShiftDown;
        public KeyCode Key;

        /// <summary>
        /// Matches an IMGUI key event when one is current, else polls Input.GetKeyUp; modifier
        /// checks read Event.current when one is current, else poll the modifier keys.
        /// </summary>
        public bool Check()
        {
            if (Event.current != null && (Event.current.type == EventType.keyUp || Event.current.type == EventType.keyDown))
            {
                if (Event.current.keyCode != Key)
                    return false;
            }
            else if (!Input.GetKeyUp(Key))
                return false;

            // Modifiers must match exactly, not just be held: a combo with only CtrlDown fails
            // while Shift is also down.
            bool alt = Event.current != null ? Event.current.alt : (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
            bool control = Event.current != null ? Event.current.control : (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl));
            bool shift = Event.current != null ? Event.current.shift : (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
            if (alt != AltDown)
                return false;
            if (control != CtrlDown)
                return false;
            if (shift != ShiftDown)
                return false;

            // Keyboard hotkeys are refused while the GUI manager has keyboard input switched off,
            // which CaptureMouseEvents does while its overlay is shown.
            if (!Manager.GUIManager.RecievesKeyboardInput)
                return false;

            //If an input field has focus, do not proceed hotkeys
            if (UICamera.inputHasFocus)
                return false;

            // Marks the IMGUI event as used so later OnGUI handlers see it as consumed.
            if (Event.current != null)
                Event.current.Use();
            return true;
        }

        /// <summary>
        /// Modifiers come first in the fixed order Shift, Alt, Ctrl, and digit keys lose their
        /// Alpha prefix: Shift and Ctrl with KeyCode.Alpha3 gives Shift+Ctrl+3.
        /// </summary>
        public string HotKeyString()
        {
            string combination = string.Empty;
            if (ShiftDown)
                combination += "Shift+";
            if (AltDown)
                combination += "Alt+";
            if (CtrlDown)
                combination += "Ctrl+";

            string key = Key.ToString();
            if (key.StartsWith("Alpha"))
                key = key.Substring(5);

            return combination + key;
        }
    }

    /// <summary>
    /// Trigger on a named Input button that only ever fires in the editor or in debug builds.
    /// </summary>
    [System.Serializable]
    public class GamePadKey
    {
        public string keyName = string.Empty;

        public bool Check()
        {
            if (!Application.isEditor && !Debug.isDebugBuild)
                return false;

            // GetButtonDown is true only in the frame the button goes down, so Check has to run
            // every frame to catch it; an empty name never matches.
            if (keyName == string.Empty || !Input.GetButtonDown(keyName))
                return false;
            
            if (UICamera.inputHasFocus)
                return false;
            return true;
        }
    }
}
