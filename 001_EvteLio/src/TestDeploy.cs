/*
 * Previews a deploy effect. Deploy turns the particle object on at once and shows the marine 0.35
 * s later through a coroutine. Reset cancels any pending reveal and hides the marine, leaving the
 * particle object as it was.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TestDeploy : MonoBehaviour 
{

	public GameObject deployMarine;
	public GameObject particleEffect;
	
	void Start(){
		deployMarine.SetActive(false);
	}
	
	void OnGUI()
	{
			
		if (GUILayout.Button("Deploy")) {
			StartCoroutine(Deploy());
			particleEffect.SetActive(true);
		}
		
		if (GUILayout.Button("Reset")) {
			StopAllCoroutines();
			deployMarine.SetActive(false);
		}
		
		
	}
	
	IEnumerator Deploy(){
		
		yield return new WaitForSeconds(0.35f);
		deployMarine.SetActive(true);
		
	}
	
}
