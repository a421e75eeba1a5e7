/*
 * Test rig for a genestealer's walk and run. Buttons start an endless coroutine that slides the
 * object along negative x at the current speed while a clip loops, and +/- change that speed by
 * 0.005 units/s. Stop resets speed, position and animation, and is called before each new move so
 * only one movement coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class TestGSMovement : MonoBehaviour {

	public Animation unitAnim;
	
	// Use this for initialization
	void Start () 
	{
		unitAnim.CrossFadeQueued("idle", 0.4f, QueueMode.PlayNow);
		initialPosition = transform.position;
	}
	
	private Vector3 initialPosition;

	private float speed = 1.75f;
	
	private void Stop()
	{
		StopAllCoroutines();
		// Run calls Stop before setting 5, so every run starts at 5 units/s and every walk at
		// 1.75.
		speed = 1.75f;
		transform.position = initialPosition;
		unitAnim.CrossFade("idle", 0.2f);
	}
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(ScreenUtils.GetScreenWidth(ScreenType.TV) - 200, 16, 200, 300));
		GUILayout.Label("Genestealer Animation");
		if (GUILayout.Button("Move !"))
		{
			Stop();
			StartCoroutine(TestWalkCoroutine());		
		}	
		if (GUILayout.Button("Run !"))
		{
			Stop();
			speed = 5.0f;
			StartCoroutine(TestRunCoroutine());		
		}	
		if (GUILayout.Button("Stop!"))
		{
			Stop();		
		}
		if (GUILayout.Button("+"))
		{
			speed += 0.005f;	
		}
		if (GUILayout.Button("-"))
		{
			speed -= 0.005f;		
		}
		GUILayout.Label("SPEED: " + speed);
		GUILayout.EndArea();
	}
	
	private IEnumerator TestWalkCoroutine()
	{
		unitAnim.Play("walkcycle");
		float travelDist = 0.0f;
		while (true)
		{
			// After 20 units the object jumps back to its start: about every 11.4 s at 1.75
			// units/s, or every 4 s at 5 units/s.
			if (travelDist >= 20.0f)
			{
				transform.position = initialPosition;
				travelDist = 0.0f;
			}
			float d = Time.deltaTime * speed;
			travelDist += d;
			transform.position -= Vector3.right * d;
			yield return new WaitForEndOfFrame();
		}
	}	
	
	private IEnumerator TestRunCoroutine()
	{
		unitAnim.Play("runcycleInPlace");
		float travelDist = 0.0f;
		while (true)
		{
			if (travelDist >= 20.0f)
			{
				transform.position = initialPosition;
				travelDist = 0.0f;
			}
			float d = Time.deltaTime * speed;
			travelDist += d;
			transform.position -= Vector3.right * d;
			yield return new WaitForEndOfFrame();
		}
	}
}
