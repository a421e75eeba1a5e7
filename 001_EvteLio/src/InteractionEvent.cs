/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class InteractionEvent : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	
	}
}
