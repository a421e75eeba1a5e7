/*
 * Toggles the boolean setting named by propName in SystemSettings when a left click on the options
 * menu raycasts onto this object. The object moves onto onPosition or offPosition to show the
 * value. Start places it from the stored value, and each click reads, inverts, stores and
 * repositions.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
	
	public string propName;
	public GameObject offPosition;
	public GameObject onPosition;

	private void Start() {
		SetFromOptions();
	}

	private void OnMouseDownEvent() {
		if (GUIControllerObsolete.Instance.State != GUIStatesObsolete.Ready) return;
		
		
		// The stored value must be a boxed bool; the unboxing cast throws for any other type or
		// null.
		bool val = (bool)SystemSettings.Instance.GetProperty(propName);
		
		val = !val;
		
		SystemSettings.Instance.SetProperty(propName, val);
		SetFromValue(val);
	}
	
	private void Update() {
		if (GUIControllerObsolete.Instance.State != GUIStatesObsolete.Ready || GUIControllerObsolete.Instance.CurrentScreen != GUIScreens.OptionsMenu) return;
		
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = GUIControllerObsolete.Instance.GUICamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			// Only the first collider the ray hits counts, so anything in front of the switch
			// takes the click.
			if (Physics.Raycast(ray, out hit, float.PositiveInfinity) && hit.collider.transform == transform) OnMouseDownEvent();
		}
	}


	private void SetFromValue(bool val) {
		if (val) SetPosition(onPosition.transform.position);
		else SetPosition(offPosition.transform.position);
	}

	private void SetFromOptions() {
		bool val = (bool)SystemSettings.Instance.GetProperty(propName);
		SetFromValue(val);
	}

	private void SetPosition(Vector3 pos) {
		transform.position = pos;
	}
	
}
