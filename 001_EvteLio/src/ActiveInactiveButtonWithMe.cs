/*
 * Keeps the listed buttons active while this component is enabled, inactive while disabled.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class ActiveInactiveButtonWithMe : MonoBehaviour {

	public Button[] Buttons;

	void OnEnable(){
		foreach (Button b in Buttons)
			b.Inactive = false;
	}
	
	void OnDisable () {
		foreach(Button b in Buttons)
			b.Inactive = true;
	}
}
