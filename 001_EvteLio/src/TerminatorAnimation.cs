/*
 * Drives a terminator's legacy Animation component from a small GUI. Buttons queue single clips,
 * restore the position stored at Start, or run a scripted 8-unit forward walk. That walk blends
 * start, cycle and stop clips while moving the transform by hand. The typed speed scale is read
 * only when the walk begins, and it scales both clip playback and movement speed.
 */
using UnityEngine;
using System.Collections;

public class TerminatorAnimation : MonoBehaviour {

	private Vector3 initialPosition;
	
	private string scaleStr = "2";

	// Use this for initialization
	void Start () 
	{
		GetComponent<Animation>().CrossFadeQueued("Idle01", 0.4f, QueueMode.PlayNow);
		initialPosition = transform.position;
	}
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(ScreenUtils.GetScreenWidth(ScreenType.TV) - 200, 16, 200, 300));
		GUILayout.Label("Terminator Animation");
		if (GUILayout.Button("Walk Cycle"))
		{
			// CompleteOthers waits for the clips already playing to finish before this one fades
			// in, so repeated presses queue instead of interrupting.
			GetComponent<Animation>().CrossFadeQueued("WalkCycle", 0.2f, QueueMode.CompleteOthers);		
		}
		if (GUILayout.Button("Idle"))
		{
			GetComponent<Animation>().CrossFadeQueued("Idle01", 0.2f, QueueMode.CompleteOthers);		
		}
		if (GUILayout.Button("Shoot"))
		{
			GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.2f, QueueMode.CompleteOthers);		
		}	
		
		if (GUILayout.Button("Walk to Idle"))
		{
			StartCoroutine(TestWalkCoroutine());
		}
		
		if (GUILayout.Button("Reset position"))
		{
			transform.position = initialPosition;
		}
		
		GUILayout.Label("Move speed scale: ");
		scaleStr = GUILayout.TextField(scaleStr);
		GUILayout.EndArea();
	}
	
	private IEnumerator TestWalkCoroutine()
	{
		float moveStartSpeed = 0.28f;
		float moveRegularSpeed = 0.51f;
		float startOnPlaceTime = 0.4f;
		float moveDistance = 8.0f;
		
		float speedScale = 1.0f;
		// Any exception from parsing the typed text falls back to normal speed 1.
		try
		{
			speedScale = GarroTix.Core.DataHelper.ParseFloat(scaleStr);
		}
		catch
		{
			speedScale = 1.0f;
		}
		
		float moveSpeed = 0.0f;
		float length = 0.0f;
		
		float time = 0.0f;
		float remainDistance = moveDistance;		
		
		GetComponent<Animation>()["StartWalk"].speed = speedScale;
		GetComponent<Animation>().CrossFade("StartWalk", 0.2f);
		// Clip speed is multiplied by speedScale, so the clip's real duration is its length
		// divided by the scale. At scale 2, a 1.4 s clip takes 0.7 s.
		length = GetComponent<Animation>()["StartWalk"].length / speedScale;
		
		moveSpeed = moveStartSpeed * speedScale;
		
		time = 0.0f;
		while (time < length)
		{
			// For the first 0.4 s of the start clip, divided by the scale, the unit steps in
			// place. After that it moves along world +z at 0.28 units/s times the scale, and the
			// distance covered is taken off the 8 units.
			if (time > startOnPlaceTime / speedScale)
			{
				float delta = moveSpeed * Time.deltaTime;
				transform.position += Vector3.forward * delta;
				remainDistance -= delta;
			}
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		GetComponent<Animation>()["WalkCycle"].speed = speedScale;
		GetComponent<Animation>().CrossFade("WalkCycle", 0.2f);
		moveSpeed = moveRegularSpeed * speedScale;
		// Time needed to cover the remaining distance at walking speed. For example, at scale 1
		// with 0.28 units already moved, 7.72 units remain, so the walk cycle runs 7.72 / 0.51 ≈
		// 15.1 s.
		length = remainDistance / (moveRegularSpeed * speedScale);
		
		time = 0.0f;
		while (time < length)
		{
			float delta = moveSpeed * Time.deltaTime;
			transform.position += Vector3.forward * delta;
			remainDistance -= delta;
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		GetComponent<Animation>().Stop();
		GetComponent<Animation>()["StopWalk"].speed = speedScale;
		GetComponent<Animation>().CrossFade("StopWalk", 0.4f);
		
		// Waits the scaled length of the stop clip before fading to idle.
		yield return new WaitForSeconds(GetComponent<Animation>()["StopWalk"].length / speedScale);
		GetComponent<Animation>().CrossFade("Idle01", 0.2f);
	}
}
