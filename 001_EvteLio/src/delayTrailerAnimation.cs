/*
 * Queues the clip named by AnimationName DelayTime seconds after Start. It uses a 0.4 s cross-fade
 * that waits for clips already playing to stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class delayTrailerAnimation : MonoBehaviour 
{
	
	/// <summary>
	/// An int, so only whole-second delays can be set.
	/// </summary>
	public int DelayTime = 1;
	public string AnimationName = "WalkFinishMovement";
	
	void Update() 
	{}
	
	void Start()
	{
		StartCoroutine(DelayAnimation());
	}

	protected IEnumerator DelayAnimation()
	{
		yield return new WaitForSeconds(DelayTime);
		
		GetComponent<Animation>().CrossFadeQueued(AnimationName, 0.4f, QueueMode.CompleteOthers);
	}
}
