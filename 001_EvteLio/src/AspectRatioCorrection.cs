/*
 * Sets the UIRoot's manual height once at start, based on whether DetectTV reports a TV.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class AspectRatioCorrection : MonoBehaviour {

	public int ManualHeight = 880;
	public int ManualHeightPSVita = 1110;
	public int ManualHeightAndroidTablet = -1;
	public int ManualHeightAndroidTV = -1;

	void Start () {
		ApplyAspectRatioCorrection();		
	}	
	
	void ApplyAspectRatioCorrection() {
	    UIRoot Rootobject = GetComponent<UIRoot>();
		// On a TV, a non-positive TV value keeps the UIRoot's own height. Otherwise, a
		// non-positive tablet value falls back to ManualHeightPSVita, which is 1110 by default.
		if(DetectTV.IsTV)
		{
			if(ManualHeightAndroidTV > 0)
				Rootobject.manualHeight = ManualHeightAndroidTV;
		}
		else
		{
			if(ManualHeightAndroidTablet > 0)
				Rootobject.manualHeight = ManualHeightAndroidTablet;
			else
				Rootobject.manualHeight = ManualHeightPSVita;
		}
	}
}
