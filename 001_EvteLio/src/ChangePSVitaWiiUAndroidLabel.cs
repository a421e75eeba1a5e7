using UnityEngine;


public class ChangePSVitaWiiUAndroidLabel : MonoBehaviour 
{
    public string PSVitaText = "R + L";
    public string AndroidText = "LB + RB";
	// Use this for initialization
	void Start () 
    {
        // Only L, R and L + R map to shoulder-button labels. Any other value, including the
        // default, leaves the label as it is and logs a warning.
        switch (PSVitaText)
	    {
                case "L" :
                    GetComponent<UILabel>().text = "LB";
                    break;
                case "R" :
                    GetComponent<UILabel>().text = "RB";
                    break;
                case "L + R" :
                    GetComponent<UILabel>().text = "LB + RB";
                    break;
                default :
                    Debug.LogWarning("Unrecognizable text");
                    break;
	    }
	}
}
