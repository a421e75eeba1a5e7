using UnityEngine;

public class SampleDeadSM : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Poses the model on the last frame of the death clip (normalized time 1) so it appears
		// already dead.
		GetComponent<Animation>().Sample("FrontMeleeDeath-01", 1f);
	}
}
