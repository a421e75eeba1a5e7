/*
 * On each frame where the Square button reads as pressed on controller 0, deactivates every object
 * named after the next ObjectsToDisable entry. It then moves on to the following entry.
 */
using UnityEngine;

public class DisablerTestFramerate : MonoBehaviour {
	
	public string[] ObjectsToDisable;	
	private int counter = 0;
    private GameObject[] allGameObjects;
	
	void Update () {
		
		if(GamepadController.Instance.IsPressed(Controls.Button.Square,0))
		{          
            // The object list is captured on the first press only, so objects that appear later
            // are not searched.
            if (allGameObjects == null)
            {
                allGameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
            }   
                        
			if(counter >= ObjectsToDisable.Length)
			{
				Debug.Log("Disabled all gameobjects into the list");
				return;
			}
            Debug.Log("Disabling all objects name = " + ObjectsToDisable[counter]);
            foreach (GameObject go in allGameObjects)
            {
                if (go.name == ObjectsToDisable[counter])
                {
                    go.SetActive(false);
                }
            }
			
			counter++;
		}
	}
}
