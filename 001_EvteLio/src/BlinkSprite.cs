/*
 * Each LateUpdate copies the shared blink colour or alpha from GUIGlobalColorManager onto a
 * widget; in Alpha mode an optional real-time deadline ends blinking, restoring full alpha and
 * disabling the component.
 */
using UnityEngine;

public class BlinkSprite : MonoBehaviour {

	public BlinkColorSet BlinkType;

	public enum BlinkColorSet {
		Normal,
		Alpha
	}
	
	[SerializeField]
	private UIWidget sprite;

	/// <summary>
	/// -1 means no deadline, so Alpha mode blinks indefinitely.
	/// </summary>
	private float blinkUntil = -1;
	
	// Use this for initialization
	void Start () {
		if(sprite == null) {
			sprite = GetComponent<UIWidget>();
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		switch(BlinkType) {
			case BlinkColorSet.Normal:
				sprite.color = GUIGlobalColorManager.Instance.BlinkColor;
				break;
			case BlinkColorSet.Alpha:
				if(blinkUntil == -1 || blinkUntil > Time.realtimeSinceStartup) {
					sprite.alpha = GUIGlobalColorManager.Instance.BlinkProgress;
				} else {
					blinkUntil = -1f;
					sprite.alpha = 1f;
					enabled = false;
				}
				break;
		}
	}
	
	public void OnlyBlinkFor(float seconds) {
		// Later calls do not extend a deadline that is already running.
		if(blinkUntil == -1) {
			blinkUntil = Time.realtimeSinceStartup + seconds;
		}
	}
	
	void OnDisable() {
		if(sprite != null) {
			sprite.alpha = 1f;
		}
		blinkUntil = -1f;
	}
}
