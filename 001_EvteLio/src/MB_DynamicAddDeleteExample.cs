/*
 * Spawns a 25 by 25 grid of prefab copies and combines all of their renderers into one mesh. It
 * then keeps removing and re-adding every third object at 1.5-second intervals to show dynamic add
 * and delete on a combined mesh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MB_DynamicAddDeleteExample : MonoBehaviour {

	public GameObject prefab;
	
	MB2_MeshBaker mbd;
	GameObject[] objs;
	List<GameObject> objsInCombined = new List<GameObject>();
	
	void Start () {
		mbd = GetComponent<MB2_MeshBaker>();
		int num = 25;
		// This local array holds all 625 renderer objects, while the objs field is later given
		// only the subset gathered in objsInCombined.
		GameObject[] objs = new GameObject[num*num];
		for (int i = 0; i < num; i++){
			for (int j = 0; j < num; j++){
				GameObject go = (GameObject)Instantiate(prefab);
				// i*num+j flattens the grid row by row; for example i=2, j=3 gives index 53.
				objs[i*num+j] = go.GetComponentInChildren<MeshRenderer>().gameObject;
				//Make a grid of objects placed in it.
				go.transform.position = new Vector3(9*(float)i,0,9*(float)j);
				//Every 3rd object add it to objsInCombined
				if ((i*num+j) % 3 == 0) {
					objsInCombined.Add(objs[i*num+j]);
				}
			}
		}
		//Combine all of the objects
		mbd.AddDeleteGameObjects(objs, null);
		mbd.Apply();
		this.objs = objsInCombined.ToArray();
		StartCoroutine(largeNumber());		
	}
	

	/// <summary>
	/// Runs forever. Each pass waits 1.5 s, deletes the subset and applies, then waits another 1.5
	/// s and adds the subset back.
	/// </summary>
	IEnumerator largeNumber(){
		while(true){
			yield return new WaitForSeconds(1.5f);
			mbd.AddDeleteGameObjects(null, objs);
			mbd.Apply(true,true,true,true,true,false);
			yield return new WaitForSeconds(1.5f);
			mbd.AddDeleteGameObjects(objs, null);
			mbd.Apply(true,true,true,true,true,false);
		}	
	}
}
