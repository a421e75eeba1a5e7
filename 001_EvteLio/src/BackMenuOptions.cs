/*
 * Back action that first runs the release action of an active object named ApplyButton, if one
 * exists, and then deactivates DisableObjects.
 */
using UnityEngine;

public class BackMenuOptions : BackMenu {
	
	public GameObject[] DisableObjects;

	#region implemented abstract members of BackMenu

	public override void GoToBackMenu ()
	{
		GameObject options = GameObject.Find("ApplyButton"); 
		if(options) options.GetComponent<EvteLio.SpaceHulk.GUI.ApplyButton>().ExecuteOnReleased();

		foreach(GameObject go in DisableObjects)
		{
			go.SetActive(false);
		}
	}

	#endregion
}
