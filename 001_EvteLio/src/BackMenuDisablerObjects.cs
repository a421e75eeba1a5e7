/*
 * Back action that deactivates every object in DisableObjects, in array order.
 */
using UnityEngine;

public class BackMenuDisablerObjects : BackMenu {
	
	public GameObject[] DisableObjects; 

	#region implemented abstract members of BackMenu

	public override void GoToBackMenu ()
	{
		foreach(GameObject GO in DisableObjects)
		{
			GO.SetActive(false);
		}
	}

	#endregion
}
