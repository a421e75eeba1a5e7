using UnityEngine;
using EvteLio.SpaceHulk.GUI;

/*
	Detects the input from the stick left Vertical
	to make a value between 0 and 1 in order to 
	change the slider
*/
public class ControlScrollBar : MonoBehaviour
{
	public UIScrollBar ScrollBar;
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

    void OnEnable()
    {
        // Each time this is enabled, the bar goes back to 0.
        ScrollBar.scrollValue = 0;
    }

	void FixedUpdate ()
	{
		if(UICamera.selectedObject == gameObject)
		{
			// The d-pad vertical value is negated, while the left stick value is used as it is.
			// The stick is read only when the d-pad is zero.
			value = -pad.GetAxis(Controls.Axis.Vertical, ControllerDirector.Instance.CurrentController);
            if(value==0)
            {
                value = pad.GetAxis(Controls.Axis.LeftStickY, ControllerDirector.Instance.CurrentController);
            }
			if(value != 0)
			{
				// This runs every physics step. At Sensitivity 0.01, full deflection moves the bar
				// by 0.01 per step, and the result is clamped to 0 to 1.
				value = value * Sensitivity;
				value = value + ScrollBar.scrollValue;
				value = Mathf.Clamp (value,0,1);
				ScrollBar.scrollValue = value;
			}
		}
	}
}
