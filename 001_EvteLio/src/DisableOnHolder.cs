/*
 * Any hover event, whether entering or leaving, deactivates Selector; isOver is ignored.
 */
using UnityEngine;

public class DisableOnHolder : MonoBehaviour {
	
	public GameObject Selector;
		
	private void OnHover(bool isOver)
	{
		this.Selector.SetActive(false);		
	}
}
