/*
 * Draws one button that shows or hides the four horn objects by cycling a counter, and OnGUI
 * reapplies the counter's state on every pass.
 */
using UnityEngine;

public class GenestealerHorns : MonoBehaviour {
	public GameObject HeadHorns;
	public GameObject ShoulderHorns;
	public GameObject FrontArmHorns;
	public GameObject BackArmHorns;
	
	
	/// <summary>
	/// Counts 0, 1, 2. At 0 all horns show and at 1 they hide. 2 is reset to 0 on the pass that
	/// sees it, so the second click shows the horns again on the next pass.
	/// </summary>
	int HornSwitcher;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI () {
		
		GUILayout.BeginArea(new Rect(16, ScreenUtils.GetScreenHeight(ScreenType.TV) - 100, 200, 400));
		
		GUILayout.Label("Mesh Options");
		if (GUILayout.Button("Horns On/Off")) {
			HornSwitcher++;
		}

		
		if (HornSwitcher == 0) {
			HeadHorns.SetActive(true);
			ShoulderHorns.SetActive(true);
			FrontArmHorns.SetActive(true);
			BackArmHorns.SetActive(true);
		}
		
		if (HornSwitcher == 1) {
			HeadHorns.SetActive(false);
			ShoulderHorns.SetActive(false);
			FrontArmHorns.SetActive(false);
			BackArmHorns.SetActive(false);
		}
		
		if (HornSwitcher == 2) {
			HornSwitcher = 0;
		}
		
		GUILayout.EndArea();
	}
}
