/*
 * On Awake, deactivates the direct children of each listed object and then the object itself, then
 * turns off each listed light.
 */
using UnityEngine;
using System.Collections.Generic;
using EvteLio.SpaceHulk;

public class MobileObjectDisabler : MonoBehaviour {
	public List<GameObject> objectsToDisable;
	public List<Light> lightsToDisable;

	void Awake () {
		foreach(GameObject assignedObject in objectsToDisable)
		{
			foreach(Transform child in assignedObject.transform)
			{
				child.gameObject.SetActive(false);
			}
			assignedObject.SetActive(false);
		}

		foreach(Light light in lightsToDisable)
		{
			light.enabled = false;
		}
	}
}
