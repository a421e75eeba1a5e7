/*
 * Draws a button column that cross-fades named clips on the Animator object's Animation with a 0.4
 * second blend, each clip queued behind those already playing. The turn buttons also play a clip
 * on MyParent. Reset samples TurnLeft's first frame on MyParent.
 */
using UnityEngine;

public class TerminatorZaelAnimation1 : MonoBehaviour {
	
	public GameObject MyParent;
	public GameObject Animator;
	
	// Use this for initialization
	void Start () {
		// Idle01 is started directly at launch, so the clips queued with CompleteOthers have a
		// running clip to wait behind.
		Animator.GetComponent<Animation>().Play("Idle01");
	}
	
	void OnGUI () {
		GUILayout.BeginArea(new Rect(16, 16, 200, 600));
		
		GUILayout.Label("Noctis Animation");
		
		if (GUILayout.Button("Idle")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("Idle01", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Open Door")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("OpenDoor", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Close Door")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("CloseDoor", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Heavy Flamer Shoot")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("HeavyFlamerShoot", 0.4f, QueueMode.CompleteOthers);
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
		if (GUILayout.Button("Start Walk")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("StartWalk", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Walkcycle")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("WalkCycle", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Stop Walk")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("StopWalk", 0.4f, QueueMode.CompleteOthers);
		}
		
		if (GUILayout.Button("Turn 90 Left")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("Turn90Left", 0.4f, QueueMode.CompleteOthers);
			// The parent's turn starts at once with Play, while the body turn queued above may
			// still be waiting.
			MyParent.GetComponent<Animation>().Play("TurnLeft");
		}
		if (GUILayout.Button("Turn 90 Right")) {
			Animator.GetComponent<Animation>().CrossFadeQueued("Turn90Right", 0.4f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("TurnRight");
		}
		if (GUILayout.Button("Reset Direction & Position")) {
			// Rewinding, playing, sampling and stopping TurnLeft applies its first frame to
			// MyParent without letting it advance.
			MyParent.GetComponent<Animation>().Rewind();
			MyParent.GetComponent<Animation>().Play("TurnLeft");
			MyParent.GetComponent<Animation>().Sample();
			MyParent.GetComponent<Animation>().Stop();
		}
		
		GUILayout.EndArea();
	}
}
