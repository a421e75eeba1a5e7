/*
 * While the game waits for user input, handles presses on NGUI buttons. A press puts the button
 * under the pointer into hover and fires its down callback. A release fires the up callback, and
 * runs the released action only if the pointer is still over that same button and it is not
 * inactive.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class AsiaPSVitaButtonController : MonoBehaviour {
	
	public Camera GUICamera;
	
	private Button currentButton;
	
	void Start () {
		Destroy(this);		
	}
	
	void Update () {
		if(StateManager.State != GameStates.UserInput)
            return;
		
		if(Input.GetMouseButtonUp(0) && currentButton != null) {
			currentButton.OnHover(false);
			currentButton.onButtonUp.Execute(currentButton);
			if(currentButton == CheckOverButtonFiltering() && !currentButton.Inactive)
				currentButton.ExecuteOnReleased();
			
				
		}
		
		if(Input.GetMouseButtonDown(0)) {
			currentButton = CheckOverButtonFiltering();
			if(currentButton != null) {
				currentButton.OnHover(true);
				currentButton.onButtonDown.Execute(currentButton);
			}
			
		}
		
	}
		
	/// <summary>
	/// Raycasts across the GUI camera's near-to-far depth range on the NGUI layer. Only buttons
	/// named RerolButton or RevealNumbersButton are returned; any other hit gives null.
	/// </summary>
	private Button CheckOverButtonFiltering() {
		Button selButton = null;
		int mask = 1 << LayerMask.NameToLayer("NGUI");
		
		float distanceRaycas = GUICamera.farClipPlane - GUICamera.nearClipPlane;
		Ray ray = GUICamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, distanceRaycas, mask)) {
			selButton = hit.transform.gameObject.GetComponent<Button>();
			if(selButton != null && selButton.name != "RerolButton" && selButton.name != "RevealNumbersButton")
				selButton = null;
		}
		return selButton;
	}
}
