/*
 * Draws a button column that cross-fades named clips on the Animation of the Animator object. Each
 * clip is queued behind the clips already playing with a 0.4 second blend. The two turn buttons
 * also play a clip on MyParent's Animation. The reset button samples TurnLeft's first frame on
 * MyParent. Start is empty, so no clip plays until the first click.
 */
using UnityEngine;

public class TerminatorNoctisAnimation1 : MonoBehaviour {
	
	public GameObject MyParent;
	/// <summary>
	/// This is a GameObject, not an Animator component. Its Animation component plays every body
	/// clip in this panel.
	/// </summary>
	public GameObject Animator;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI () {
		// The area is fixed at 200 by 600 pixels, 16 pixels in from the top-left corner.
		GUILayout.BeginArea(new Rect(16, 16, 200, 600));
		
		GUILayout.Label("Noctis Animation");
		
		if (GUILayout.Button("Idle")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("Idle01", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Assault Cannon Reload")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("AssaultCannonReload", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Assault Cannon Shoot")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("AssaultCannonShoot", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Close Door")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("CloseDoor", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Heavy Flamer Shoot")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("HeavyFlamerShoot", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Open Door")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("OpenDoor", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Psychic Attack")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("PsychicAttack", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Reverse Start Walk")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("ReverseStartWalk", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Reverse Walk Cycle")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("ReverseWalkCycle", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Reverse Stop Walk")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("ReverseStopWalk", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Start Overwatch")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("StartOverwatch", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Idle Overwatch")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("IdleOverwatch", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Stop Overwatch")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("StopOverwatch", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Start Walk")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("StartWalk", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Walkcycle")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("WalkCycle", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Stop Walk")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("StopWalk", 0.4f, QueueMode.CompleteOthers);
		}
		
		if (GUILayout.Button("Storm Bolter Shoot")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Turn 90 Left")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("Turn90Left", 0.4f, QueueMode.CompleteOthers);
			// Play starts the parent's turn immediately, while the body turn queued above may
			// still be waiting for a running clip to stop.
			MyParent.GetComponent<Animation>().Play("TurnLeft");
		}
		if (GUILayout.Button("Turn 90 Right")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("Turn90Right", 0.4f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("TurnRight");
		}
		if (GUILayout.Button("Reset Direction & Position")) {
			// Rewind, Play, Sample and Stop together set MyParent to TurnLeft's first-frame values
			// without letting the clip run on.
			MyParent.GetComponent<Animation>().Rewind();
			MyParent.GetComponent<Animation>().Play("TurnLeft");
			MyParent.GetComponent<Animation>().Sample();
			MyParent.GetComponent<Animation>().Stop();
		}
		
		GUILayout.EndArea();
	}
}
