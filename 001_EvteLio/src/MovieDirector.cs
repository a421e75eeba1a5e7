/*
 * Plays a timed shot sequence. Start hides the second-shot lights and launches one coroutine that
 * fires the flamer clip and lights the shot. It shows the flame effect for three seconds, then,
 * after a further wait, queues the back-attack clip on both actors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum ActiveFoot { LEFT, RIGHT }

public class MovieDirector : MonoBehaviour 
{
	
	public GameObject ZaelActor;
	public GameObject GenestealerActor;

	public GameObject Shot02Lights;
	public GameObject FlameEffect;

	public float timer = 10f;
	
	/// <summary>
	/// Seconds from Start until the flamer clip is queued.
	/// </summary>
	public float Action01FlamerFire = 4f;
	/// <summary>
	/// Seconds after the flame effect turns off before both actors start the back-attack clip.
	/// </summary>
	public float Action02GenestealerAttacks = 6f;		
	
	
	void Start(){
		
		Shot02Lights.SetActive(false);
		
		// Start coroutine for action 1,2,3
		StartCoroutine(MovieEvents(4f));
		
		print("Action!");
		

	}
	
	
	/// <summary>
	/// With the default fields, the flamer clip starts at 4 s, lights and flames come on at 5 s,
	/// flames go off at 8 s and the attack starts at 14 s.
	/// </summary>
	IEnumerator MovieEvents(float waitTime){
		
		yield return new WaitForSeconds(Action01FlamerFire);
		
		ZaelActor.GetComponent<Animation>().CrossFadeQueued("HeavyFlamerShoot", 0.2f, QueueMode.CompleteOthers);
		ZaelActor.GetComponent<Animation>().CrossFadeQueued("Idle01", 0.2f, QueueMode.CompleteOthers);
		
		yield return new WaitForSeconds(1f);

		Shot02Lights.SetActive(true);
		FlameEffect.SetActive(true);
		
		yield return new WaitForSeconds(3f);
		
		FlameEffect.SetActive(false);
		

		yield return new WaitForSeconds(Action02GenestealerAttacks);
		
		ZaelActor.GetComponent<Animation>().CrossFadeQueued("TvsGS-AttackFromBack", 0.2f, QueueMode.CompleteOthers);

		GenestealerActor.GetComponent<Animation>().CrossFadeQueued("TvsGS-AttackFromBack", 0.2f, QueueMode.CompleteOthers);
		
	}

}
