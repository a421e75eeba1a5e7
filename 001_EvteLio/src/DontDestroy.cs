/*
 * Keeps its GameObject alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	private void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}
}
