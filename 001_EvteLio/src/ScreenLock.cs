using UnityEngine;

public class ScreenLock : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Screen.lockCursor = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Unity releases the lock on focus loss or Escape, so a left click re-locks it.
		if(!Screen.lockCursor && Input.GetMouseButtonDown(0)) {
			Screen.lockCursor = true;
		}
	}
}
