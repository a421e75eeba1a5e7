/*
 * Combines the listed objects once at start, then after each frame's updates pushes their current
 * state into the combined mesh and applies it again.
 */
using UnityEngine;

public class MB_Example : MonoBehaviour {

	public MB2_MeshBaker meshbaker;
	public GameObject[] objsToCombine;
		
	void Start () {
		meshbaker.AddDeleteGameObjects(objsToCombine,null);
		meshbaker.Apply();
	}
	
	void LateUpdate () {
		meshbaker.UpdateGameObjects(objsToCombine,true);
		meshbaker.Apply(false,true,true,true,false,false);
	}
}
