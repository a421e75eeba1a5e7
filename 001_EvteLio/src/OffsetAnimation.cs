/*
 * Starts the "idle-01" clip at a random point within its length, so copies of this component begin
 * out of phase.
 */
using System;
using UnityEngine;

public class OffsetAnimation : MonoBehaviour {


	void Start () {
		GetComponent<Animation>()["idle-01"].time = UnityEngine.Random.Range(0, GetComponent<Animation>()["idle-01"].length);
    	GetComponent<Animation>().Play("idle-01");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	
}
