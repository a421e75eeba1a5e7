/*
 * Mirrors this component's enabled state onto ObjectList: enabling activates every entry, and
 * disabling deactivates every non-null entry.
 */
using UnityEngine;

public class EnableDisableWithMe : MonoBehaviour {
	
	public GameObject[] ObjectList;
	
	private void OnEnable()
	{
		for (int i=0; i < ObjectList.Length;i++)
		{
			ObjectList[i].SetActive(true);
		}
	}
	
	private void OnDisable()
	{
		for (int i=0; i < ObjectList.Length;i++)
		{
			if(ObjectList[i] != null)
				ObjectList[i].SetActive(false);
		}
	}
}
