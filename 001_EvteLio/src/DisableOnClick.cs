/*
 * On an NGUI click, deactivates every object in ObjectsToActivate.
 */
using UnityEngine;

public class DisableOnClick : MonoBehaviour {
	
	public GameObject[] ObjectsToActivate;

	private void OnClick()
	{
		foreach(GameObject GO in ObjectsToActivate)
		{
			GO.SetActive(false);
		}
	}
}
