/*
 * While its object is selected, steps the banner color by one for each horizontal input beyond
 * Threshold. The left stick is read only when the horizontal axis reads zero.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class ColorSelector : MonoBehaviour
{
	public GamepadController Pad;
	public BannerConfiguratorScreen BannerConfigurator;
	public float Threshold = 0.4f;

	void Awake()
	{
	    // On the PSP2 platform the component turns itself off, so Update never runs there.
	    if (Application.platform == RuntimePlatform.PSP2)
	        enabled = false; 
	}
	
	void Update ()
	{
		if(UICamera.selectedObject == gameObject)
		{
			float value =  Pad.GetAxisTimeWait(Controls.Axis.Horizontal, ControllerDirector.Instance.CurrentController);  
			
			if(value != 0)
			{
				// Values between -Threshold and Threshold (0.4 by default) do nothing.
				if(value > Threshold)
				{
					BannerConfigurator.ColorSelected(1);
				}

				if(value < -Threshold)
				{
					BannerConfigurator.ColorSelected(-1);

				}
		  	}
			else
			{
				value =  Pad.GetAxisTimeWait(Controls.Axis.LeftStickX, ControllerDirector.Instance.CurrentController);  
				
				if(value != 0)
				{
					if(value > Threshold)
					{
						BannerConfigurator.ColorSelected(1);
					}
					
					if(value < -Threshold)
					{
						BannerConfigurator.ColorSelected(-1);
						
					}
				}
			}
		}
	}
}
