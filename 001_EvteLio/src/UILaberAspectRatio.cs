/*
 * Narrows a label's line width to NewMaxWidth at start when the main camera is narrower than 3:2,
 * such as 4:3 at 1.33.
 */
using UnityEngine;

public class UILaberAspectRatio : MonoBehaviour 
{
	public  int NewMaxWidth = 0;

	void Start () 
	{
		if (Camera.main.aspect < 1.5)
        {
            UILabel cLabel = transform.GetComponent<UILabel>();
            if (cLabel != null)
                cLabel.lineWidth = NewMaxWidth;
            else
				Debug.LogWarning("This component is not doing anything");
        }
	}
}
