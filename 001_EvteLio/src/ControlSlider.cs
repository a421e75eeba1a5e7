/*
 * While its object is selected, nudges the slider on each fixed step according to axis input. The
 * left stick X is used only when the horizontal axis reads zero.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class ControlSlider : MonoBehaviour
{
	public Slider Slide;
	public float Sensitivity = 0.01F;		
	private GamepadController pad;
	private float value;
	
	void Awake()
	{
        if (Application.platform == RuntimePlatform.PSP2)
            enabled = false; 
	}
	
	// Use this for initialization
	void Start ()
	{
		pad = GamepadController.Instance;
	}
	
	void FixedUpdate ()
	{
		if(UICamera.selectedObject == gameObject)
		{
			value = pad.GetAxis(Controls.Axis.Horizontal, ControllerDirector.Instance.CurrentController);
            if (value == 0)
            {
                value = pad.GetAxis(Controls.Axis.LeftStickX, ControllerDirector.Instance.CurrentController);
            }
            if (value != 0)
			{
				// For example, with full deflection of 1 and Sensitivity 0.01, a Result of 0.5
				// becomes 0.51. The result is clamped to 0..1, and change listeners are then
				// notified.
				value = value * Sensitivity;
				value = value + Slide.Result;
				value = Mathf.Clamp (value,0,1);
				Slide.Result = value;
				Slide.ExecuteonChange();
			}
		}
	}
}
