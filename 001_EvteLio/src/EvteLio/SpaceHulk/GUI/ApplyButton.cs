/*
 * Drives an NGUI button with two layers of state. The public State (Active, Inactive, Selected)
 * decides whether the collider takes input and which sprites show. The private interactiveState
 * (Normal, Hover, Pressed) reacts to hover, press and click only while State is Active. Both set
 * hilightTargetAlpha, which LateUpdate eases the highlight and frame toward every frame. A click
 * fires the onReleased forward event, plays a sound and starts a text flash that LateUpdate runs
 * until FlashText.Update returns true.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class ApplyButton : MonoBehaviour
	{
		[SerializeField]
		private UISprite icon;
		[SerializeField]
		private UILabel label;
		
		[SerializeField]
		private UILabel flashLabel;
		[SerializeField]
		private UISprite back;
		[SerializeField]
		private UISprite frame;
		[SerializeField]
		private UISprite hilight;
		[SerializeField]
		private UISprite inactive;			
		[SerializeField]
		private ApplyButton.ButtonState _state = ApplyButton.ButtonState.Active;
		[SerializeField]
		private ForwardEvent onReleased;
		
		private float hilightTargetAlpha;
		private Button.ButtonState _interactiveState; 
				
		private bool flashText;
		private FlashText flashingScript;

		private void Awake()
		{
			this.flashingScript = new FlashText(this.flashLabel, 2, 0f, 1f, 0.5f, 0f, 0.5f, 0.5f);
			this.flashLabel.alpha = 0;
		}

		private Button.ButtonState interactiveState
		{
			get
			{
				return _interactiveState;
			}
			set
			{
				// Any change is ignored unless State is Active. Because of this, OnPress, which
				// has no check of its own, cannot restyle an Inactive or Selected button.
				if(State != ButtonState.Active)
				{
					return;
				}
				_interactiveState = value;
				if(_interactiveState == Button.ButtonState.Normal)
				{
					frame.enabled = true;
					hilight.enabled = true;
					inactive.enabled = false;
					label.color = MainMenuController.ColorButtonLabelNormal;
					hilightTargetAlpha = 0;
				}
				else if(_interactiveState == Button.ButtonState.Hover)
				{
					frame.enabled = true;
					hilight.enabled = true;
					inactive.enabled = false;
					label.color = MainMenuController.ColorButtonLabelHover;
					hilightTargetAlpha = 1;
				}
				else if(_interactiveState == Button.ButtonState.Pressed)
				{
					frame.enabled = true;
					hilight.enabled = true;
					inactive.enabled = false;
					label.color = MainMenuController.ColorButtonLabelPressed;
					hilightTargetAlpha = 0.3f;
					// Pressed sets the highlight alpha to 0.3 at once instead of waiting for
					// LateUpdate's easing.
					hilight.alpha = hilightTargetAlpha;
				}
			}
		}
		public ApplyButton.ButtonState State
		{
			get
			{
				return _state;
			}
			set
			{
				if(value == ApplyButton.ButtonState.Active)
				{
					base.GetComponent<Collider>().enabled = true;
					frame.enabled = false;
					hilight.enabled = false;
					inactive.enabled = false;
					icon.enabled = false;
					label.color = MainMenuController.ColorButtonLabelNormal;
				}
				else if(value == ApplyButton.ButtonState.Inactive)
				{
					// Disabling the collider keeps hover, press and click events from reaching
					// this button while it is Inactive or Selected.
					base.GetComponent<Collider>().enabled = false;
					icon.enabled = true;
					frame.enabled = false;
					hilight.enabled = false;
					inactive.enabled = true;
					label.color = MainMenuController.ColorButtonLabelInactive;
				}
				else if(value == ApplyButton.ButtonState.Selected)
				{
					base.GetComponent<Collider>().enabled = false;
					icon.enabled = false;
					frame.enabled = true;
					hilight.enabled = true;
					inactive.enabled = false;
					hilightTargetAlpha = 1;
					label.color = MainMenuController.ColorButtonLabelSelected;
				}
				
				// The new state is stored after the sprites are set, and the previous value is
				// never checked. Setting the same state again reapplies its look.
				_state = value;
			}
		}
		public void ExecuteOnReleased()
		{
			onReleased.Execute(this);
		}
		private void OnHover(bool isOver)
		{
			if(State != ApplyButton.ButtonState.Active)
			{
				return;
			}
			if(isOver)
			{
				interactiveState = Button.ButtonState.Hover;
				NGUITools.PlaySound(GUIAudio.Instance.HoverSound, SystemSettings.Instance.SfxVolume);
			}
			else
			{
				interactiveState = Button.ButtonState.Normal;
			}
		}
		private void OnPress(bool isDown)
		{
			if(isDown)
			{
				interactiveState = Button.ButtonState.Pressed;
			}
			else
			{
				interactiveState = Button.ButtonState.Hover;
			}
		}
		private void OnClick()
		{
			if(State != ApplyButton.ButtonState.Active)
			{
				return;
			}
			interactiveState = Button.ButtonState.Normal;
			flashText = true;
			onReleased.Execute (this);
			NGUITools.PlaySound(GUIAudio.Instance.ClickSound,  SystemSettings.Instance.SfxVolume);
		}
		
		private void LateUpdate()
		{			
			// The global flicker value is capped by the target. For example, a flicker of 0.8 with
			// a target of 0.3 gives 0.3, and a target of 0 holds the highlight at 0.
			float hilightAlpha = Mathf.Clamp(GUIGlobalColorManager.Instance.HilightFlickerValue, 0, hilightTargetAlpha);
			hilight.alpha = Mathf.Lerp(hilight.alpha, hilightAlpha, Time.deltaTime*2);			
			if(_interactiveState != Button.ButtonState.Pressed)
			{
				// The frame eases toward the target alpha, except while pressed, when it eases
				// toward full opacity.
				frame.alpha = Mathf.Lerp(frame.alpha, hilightTargetAlpha, Time.deltaTime*4);
			}
			else
			{
				frame.alpha = Mathf.Lerp(frame.alpha, 1, Time.deltaTime*4);
			}
			if (flashText && this.flashingScript.Update())
			{
				flashText = false;
			}
		}
		
		private void OnEnable()
		{
			// Both alphas are set straight to the current target on enable, so the button does not
			// fade in from old values.
			frame.alpha = hilight.alpha = hilightTargetAlpha;
		}
		
		public enum ButtonState
		{
			Active,
			Inactive,
			Selected
		}
	}
}
