/*
 * Forwards clicks to a TextfieldInput from a separate collider on ownerScreen. A left click whose
 * first raycast hit is this object calls the field's OnMouseDownEvent, and any other left, right
 * or middle click calls OnMouseOutDownEvent.
 */
using UnityEngine;
using GarroTix.Core;

public class TextfieldInputCollider : MonoBehaviour {

	public GUIScreens ownerScreen;
	public TextfieldInput textField;
	
	private void Start() {
	}
	
	private void OnMouseDownEvent() {
		textField.OnMouseDownEvent();
	}

	private void OnMouseOutDownEvent() {
		textField.OnMouseOutDownEvent();
	}
	
	private void Update() {
		if (GUIControllerObsolete.Instance.State != GUIStatesObsolete.Ready || GUIControllerObsolete.Instance.CurrentScreen != ownerScreen) return;
		
		if (GetComponent<Collider>() != null) {
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = GUIControllerObsolete.Instance.GUICamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
				// A click that hits no collider also counts as outside, marking the field's input
				// finished.
				if (Physics.Raycast(ray, out hit, float.PositiveInfinity)) {
					if (hit.collider.transform == transform) OnMouseDownEvent();
					else OnMouseOutDownEvent();
				} else {
					OnMouseOutDownEvent();
				}

			} else if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)) {
				OnMouseOutDownEvent();
			}
		}
	}
}
