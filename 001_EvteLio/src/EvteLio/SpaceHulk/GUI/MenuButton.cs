/*
 * Implements a menu button on top of NGUI callbacks with two layers of state. State (Active,
 * Inactive or Selected) sets the collider, the sprites and the label colour. A pointer state
 * (Normal, Hover or Pressed) is changed by OnHover and OnPress, but only while State is Active.
 * The pointer state sets a target alpha that LateUpdate eases the hilight and frame toward. A
 * release that completes a press runs the released event, or an alternative chosen by the public
 * flags, and then plays the click sound.
 */
using UnityEngine;
using EvteLio.SpaceHulk;

namespace EvteLio.SpaceHulk.GUI
{
	public class MenuButton : MonoBehaviour
	{
		public enum ButtonState
		{
			Active,
			Inactive,
			Selected
		}
		
		[SerializeField] protected UISprite icon;
		[SerializeField] protected UILabel label;
		[SerializeField] protected UILabel subLabel;
		[SerializeField] UISprite back;
		[SerializeField] UISprite frame;
		[SerializeField] UISprite hilight;
		[SerializeField] UISprite inactive;

		[SerializeField] ButtonState _state = ButtonState.Active;
		[SerializeField] string hintText = string.Empty;

		[SerializeField] ForwardEvent onReleased = null;
		[SerializeField] ForwardEvent onHover = null;
		
		public bool OnHoverIsOnReleased = false;
		public bool OnReleasedIsOnHoverForPSVita = false;
		public bool OnReleasedIsAlsoOnHoverForAndroid = false;
		public bool TryApply = false;
		public bool clickable = true;
		public bool MaintainHilight = false;
		
		/// <summary>
		/// Target alpha for the hilight: 0 for Normal, 0.3 for Pressed, and 1 for Hover and
		/// Selected; LateUpdate eases toward it rather than jumping.
		/// </summary>
		float hilightTargetAlpha;

		Button.ButtonState _interactiveState;

		[SerializeField] float maxFontSize = 30;

		void Start()
		{
			// Runs the setter rather than only keeping the field, so the collider, sprites and
			// label colour match the serialized value at startup.
			State = _state;
			
			focusToMe = this.gameObject.GetComponent<FocusToMeOnBack>();
		}
		
		Button.ButtonState interactiveState
		{		
			get {
				return _interactiveState;
			}
			set {
				// Pointer changes are ignored unless the button is Active, so Inactive and
				// Selected buttons keep the look their State gave them.
				if(State != ButtonState.Active)
					return;
				_interactiveState = value;
				if(_interactiveState == Button.ButtonState.Normal)
				{
					if(frame)
						frame.enabled = true;
					if(hilight)
						hilight.enabled = true;
					if(inactive)
						inactive.enabled = false;
					if(label)
						label.color = GetInteractiveColor(_interactiveState);
					
					hilightTargetAlpha = 0;
					
					HintText.HideHint();
				}
				else if(_interactiveState == Button.ButtonState.Hover)
				{
					if(frame)
						frame.enabled = true;
					if(hilight)
						hilight.enabled = true;
					if(inactive)
						inactive.enabled = false;
					if(label)
						label.color = GetInteractiveColor(_interactiveState);
					
					hilightTargetAlpha = 1;
					
					if(hintText != string.Empty)
						HintText.ShowHint(hintText);
				}
				else if(_interactiveState == Button.ButtonState.Pressed)
				{
					if(frame)
						frame.enabled = true;
					if(hilight)
						hilight.enabled = true;
					if(inactive)
						inactive.enabled = false;
					if(label)
						label.color = GetInteractiveColor(_interactiveState);
					
					// Pressed sets the hilight alpha at once, instead of letting LateUpdate ease
					// it down from the hover value.
					hilightTargetAlpha = 0.3f;
					if(hilight)
						hilight.alpha = hilightTargetAlpha;
				}
			}
		}
		
		protected virtual Color GetInteractiveColor(Button.ButtonState interactiveState)
		{
			// Reads the _interactiveState field, which the setter assigns before calling this, so
			// the colour follows the state that was just set.
			if(_interactiveState == Button.ButtonState.Hover)
				return MainMenuController.ColorButtonLabelHover;
			else if(_interactiveState == Button.ButtonState.Pressed)
				return MainMenuController.ColorButtonLabelPressed;
			else
				return MainMenuController.ColorButtonLabelNormal;
		}

		public ButtonState State 
		{
			get { return _state; }
			set {
				if(value == ButtonState.Active)
				{
					// Entering Active hides the frame, hilight and icon; any later pointer state
					// turns the frame and hilight back on. A Collider component must be present on
					// this object.
					GetComponent<Collider>().enabled = true;

					if(frame)
						frame.enabled = false;
					if(hilight)
						hilight.enabled = false;
					if(inactive)
						inactive.enabled = false;
					if(icon)
						icon.enabled = false;

					if(label)
						label.color = MainMenuController.ColorButtonLabelNormal;

				}					
				else if(value == ButtonState.Inactive)
				{
					GetComponent<Collider>().enabled = false;

					if(icon)
						icon.enabled = true;

					if(frame)
						frame.enabled = false;
					if(hilight)
						hilight.enabled = false;
					if(inactive)
						inactive.enabled = true;
					
					if(label)
						label.color = MainMenuController.ColorButtonLabelInactive;

				}
				else if(value == ButtonState.Selected)
				{
					GetComponent<Collider>().enabled = false;

					if(icon)
						icon.enabled = false;

					if(frame)
						frame.enabled = true;
					if(hilight)
						hilight.enabled = true;
					if(inactive)
						inactive.enabled = false;
					
					// Selected leaves the pointer state unchanged, but a target of 1 makes
					// LateUpdate raise the hilight.
					hilightTargetAlpha = 1;
					
					if(label)
						label.color = MainMenuController.ColorButtonLabelSelected;
				}

				_state = value;
			}
		}
		
		public string Text 
		{
			set	{
				label.text = value;
				// Caps the label's x scale at maxFontSize by resetting both axes; for example, a
				// scale of 40 becomes (30, 30, 1) with the default cap.
				if (label.transform.localScale.x > maxFontSize)
					label.transform.localScale = new Vector3(maxFontSize, maxFontSize, 1);
			}
		}

		public string SubText 
		{
			set	{
				subLabel.text = value;
			}
		}
		
		public void SetHintText(string text)
		{
			hintText = text;
		}
		
		public ForwardEvent onReleasedEventHandler {
			get { return onReleased; }
		}

		public ForwardEvent onHoverEventHandler {
			get { return onHover; }
		}
		
		public bool ShowButtonImage
		{
			get { return buttonImage.enabled; }
			set {
				// Setting true only records Inactive in the backing field; the State setter's
				// collider and sprite changes are not run.
				if(value == true)
					_state = ButtonState.Inactive;
				buttonImage.enabled = value;
			}
		}
		
		[SerializeField] UISprite buttonImage = null;
		
		public UISprite ButtonImage
		{
			get{ return buttonImage;}
			set{ buttonImage = value; }
		}
		
		public UISprite Icon
		{
			get{ return icon;}
			set{ icon = value; }
		}
		
		public void ExecuteonReleased()
		{
			onReleased.Execute(this);
		}
		
		public GoBack BackController = null;
		private FocusToMeOnBack focusToMe;
		
		void OnHover(bool isOver)
		{
			if(State != ButtonState.Active)
				return;
			if(isOver)
			{
				// Further hover events while already hovering do not replay the sound or the
				// events.
				if(interactiveState != Button.ButtonState.Hover)
				{
					NGUITools.PlaySound(GUIAudio.Instance.HoverSound, SystemSettings.Instance.SfxVolume);
					interactiveState = Button.ButtonState.Hover;
					if(OnHoverIsOnReleased)
						onReleased.Execute(this);
					else
						onHover.Execute(this);
				}
			}
			else
			{
				interactiveState = Button.ButtonState.Normal;
			}
		}
		
		void OnPress(bool isDown)
		{
			if(!clickable)
				return;

			if(State != ButtonState.Active)
				return;
			// Drops a repeated press while already pressed, and a release when the state is
			// Normal, for example after the pointer left the button.
			if(interactiveState == Button.ButtonState.Pressed && isDown)
				return;
			if(interactiveState == Button.ButtonState.Normal && !isDown)
				return;
			
			if(isDown)
			{
				interactiveState = Button.ButtonState.Pressed;
			}
			else
			{
				if(interactiveState == Button.ButtonState.Pressed)
				{
					if(MaintainHilight)
						interactiveState = Button.ButtonState.Hover;
					else
						interactiveState = Button.ButtonState.Normal;
					
					if(TryApply)
					{
						GameObject buttonObject = GameObject.Find("ApplyButton");
						if(buttonObject)
							buttonObject.GetComponent<ApplyButton>().ExecuteOnReleased();
					}
					
					// On PS Vita with this flag set, a release runs only the hover event; the back
					// controller, the released event and the focus hook are skipped.
					if( OnReleasedIsOnHoverForPSVita
					    && (Application.platform == RuntimePlatform.PSP2))
					{
						onHover.Execute(this);	
					}
					else
					{
						// When a BackController is assigned, it replaces the released event
						// completely.
						if (BackController != null)
							BackController.GoToBackButton();
						else
						{
							if(OnReleasedIsAlsoOnHoverForAndroid)
								onHover.Execute(this);
							onReleased.Execute(this);
						}

						if(focusToMe != null)
							focusToMe.PressedMenuButton();
					}

					NGUITools.PlaySound(GUIAudio.Instance.ClickSound, SystemSettings.Instance.SfxVolume);
				}
				else
					interactiveState = Button.ButtonState.Normal;
			}	
		}
		
		void LateUpdate()
		{
			// Clamping the shared flicker value to the range 0 to target keeps the pulse below the
			// target; for example, flicker 0.8 with target 0.3 gives 0.3.
			float targetValue = Mathf.Clamp(GUIGlobalColorManager.Instance.HilightFlickerValue, 0, hilightTargetAlpha);

			if(hilight)
				hilight.alpha = Mathf.Lerp(hilight.alpha, targetValue, Time.deltaTime * 2);
			
			if(frame)
			{
				// While Pressed, the frame goes toward full alpha; otherwise it follows the
				// target, so it fades out in Normal.
				if(_interactiveState != Button.ButtonState.Pressed)
					frame.alpha = Mathf.Lerp(frame.alpha, hilightTargetAlpha, Time.deltaTime * 4);
				else
					frame.alpha = Mathf.Lerp(frame.alpha, 1, Time.deltaTime * 4);
			}
		}
		
		void OnEnable()
		{
			// Snaps the alpha to the current target on enable, so the button does not ease in from
			// a stale value.
			if(hilight)
				frame.alpha = hilight.alpha = hilightTargetAlpha;
		}
	}
}
