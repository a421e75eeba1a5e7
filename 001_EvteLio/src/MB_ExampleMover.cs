/*
 * Holds two coordinates at 5 and swings the chosen axis (index 0 to 2) between -5 and 5 over time.
 */
using UnityEngine;

public class MB_ExampleMover : MonoBehaviour {

	public int axis = 0;
	void Update () {
		Vector3 v = new Vector3(5f, 5f, 5f);
		v[axis] = v[axis] * Mathf.Sin(Time.time);
		transform.position = v;
	}
}
