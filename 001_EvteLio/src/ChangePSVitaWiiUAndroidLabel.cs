using UnityEngine;


public class ChangePSVitaWiiUAndroidLabel : MonoBehaviour 
{
    public string PSVitaText = "R + L";
    public string AndroidText = "LB + RB";
	// Use this for initialization
	void Start () 
    {
        // L and R map to LB and RB; both shoulders, written L + R or R + L (the default), show
        // AndroidText. Any other value leaves the label as it is and logs a warning.
        switch (PSVitaText)
	    {
                case "L" :
                    GetComponent<UILabel>().text = "LB";
                    break;
                case "R" :
                    GetComponent<UILabel>().text = "RB";
                    break;
                case "L + R" :
                case "R + L" :
                    GetComponent<UILabel>().text = AndroidText;
                    break;
                default :
                    Debug.LogWarning("Unrecognizable text");
                    break;
	    }
	}
}
