/*
 * Shows a column of IMGUI buttons that drive the legacy Animation component on this object, and
 * starts the idle clip from Start. Most buttons cross-fade one named clip, queued behind whatever
 * is already playing. The turn and step buttons also play a clip on MyParent's Animation and then
 * queue a return to an idle clip. The last button samples MyParent's clips at their first frame.
 */
using UnityEngine;

public class GenestealerAnimation1 : MonoBehaviour {
	/// <summary>
	/// Its Animation holds the turn and step clips, and only those buttons and the reset button
	/// read it, so it must be assigned before they are pressed.
	/// </summary>
	public GameObject MyParent;

	// Use this for initialization
	void Start () {
		// Play starts idle at once, so the clips queued with CompleteOthers have a running clip to
		// wait behind.
		GetComponent<Animation> ().Play("idle");
	}
	
	void OnGUI () {
		// OnGUI can run several times per frame, but GUILayout.Button returns true only on the
		// pass that handles the click, so each click queues its clips once.
		GUILayout.BeginArea(new Rect(16, 16, 250, 700));
		
		GUILayout.Label("Genestealer Animation");
		
		if (GUILayout.Button("Walkcycle")) {
			// CompleteOthers holds walkcycle until every clip now playing has stopped, then fades
			// it in over 0.4 seconds, a longer blend than the 0.2 most buttons use.
			GetComponent<Animation>().CrossFadeQueued("walkcycle", 0.4f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Runcycle")) {
			GetComponent<Animation>().CrossFadeQueued("runcycleInPlace", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Idle-00")) {
			GetComponent<Animation>().CrossFadeQueued("idle", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Idle-01")) {
			GetComponent<Animation>().CrossFadeQueued("idle-01", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Idle-02")) {
			GetComponent<Animation>().CrossFadeQueued("idle-02", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Idle, Line of Sight")) {
			GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Dodge Stormbolter")) {
			GetComponent<Animation>().CrossFadeQueued("dodge", 0.2f, QueueMode.CompleteOthers);
			GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.4f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Death by Storm Bolter-01")) {
			GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Death by Storm Bolter-02")) {
			GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-02", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Death by Storm Bolter-03")) {
			GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-03", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Death by Power Fist 01")) {
			GetComponent<Animation>().CrossFadeQueued("deathByPowerFist-01", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Death by Power Sword 01")) {
			GetComponent<Animation>().CrossFadeQueued("deathByPowerSword-01", 0.2f, QueueMode.CompleteOthers);
		}
		if (GUILayout.Button("Death by Flames 01")) {
			GetComponent<Animation>().CrossFadeQueued("deathByFlames", 0.2f, QueueMode.CompleteOthers);
		}
		
		if (GUILayout.Button("Turn Left")) {
			GetComponent<Animation>().CrossFadeQueued("turnLeft", 0.4f, QueueMode.CompleteOthers);
			// Play starts the parent's clip at once and stops other clips in its layer, while the
			// body clip above may still be waiting in the queue.
			MyParent.GetComponent<Animation>().Play("TurnLeft");
			// Each turn and step button follows this three-call pattern. Only the clip names and
			// fade times change, and Step Back-Left returns to idleLOS instead of idle.
			GetComponent<Animation>().CrossFadeQueued("idle", 0.4f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Turn Right")) {
			GetComponent<Animation>().CrossFadeQueued("turnRight", 0.4f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("TurnRight");
			GetComponent<Animation>().CrossFadeQueued("idle", 0.4f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Turn Left 180 degrees")) {
			GetComponent<Animation>().CrossFadeQueued("turnLeft180", 0.2f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("TurnLeft180");
			GetComponent<Animation>().CrossFadeQueued("idle", 0.2f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Step Left")) {
			GetComponent<Animation>().CrossFadeQueued("stepLeft", 0.2f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("JumpLeft");
			GetComponent<Animation>().CrossFadeQueued("idle", 0.4f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Step Right")) {
			GetComponent<Animation>().CrossFadeQueued("stepRight", 0.2f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("JumpRight");
			GetComponent<Animation>().CrossFadeQueued("idle", 0.4f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Step Back")) {
			GetComponent<Animation>().CrossFadeQueued("stepBack", 0.2f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("StepBack");
			GetComponent<Animation>().CrossFadeQueued("idle", 0.4f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Step Back-Left")) {
			GetComponent<Animation>().CrossFadeQueued("stepBackLeft", 0.2f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("StepBackLeft");
			GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Step Back-Right")) {
			GetComponent<Animation>().CrossFadeQueued("stepBackRight", 0.2f, QueueMode.CompleteOthers);
			MyParent.GetComponent<Animation>().Play("StepBackRight");
			GetComponent<Animation>().CrossFadeQueued("idle", 0.2f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Run To Idle")) {
			// Play starts runcycle directly rather than queuing it, so it replaces the running
			// clip at once. idleLOS is then queued with PlayNow.
			GetComponent<Animation>().Play("runcycle");
			GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.PlayNow);
		}
		if (GUILayout.Button("Melee Kill 01")) {
			GetComponent<Animation>().Play("meleeKill-01");
			GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.PlayNow);
		}
		
		if (GUILayout.Button("Melee Kill 02")) {
			GetComponent<Animation>().Play("meleeKill-02");
			GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.PlayNow);
		}
		
		
		if (GUILayout.Button("Reset Direction & Position")) {
			// Rewind sets the parent's clips to time zero. Playing TurnLeft and calling Sample
			// applies that first frame immediately, and Stop keeps the clip from advancing.
			MyParent.GetComponent<Animation>().Rewind();
			MyParent.GetComponent<Animation>().Play("TurnLeft");
			MyParent.GetComponent<Animation>().Sample();
			MyParent.GetComponent<Animation>().Stop();
			
			// JumpLeft is sampled last, so any property that both clips animate ends at JumpLeft's
			// starting value.
			MyParent.GetComponent<Animation>().Rewind();
			MyParent.GetComponent<Animation>().Play("JumpLeft");
			MyParent.GetComponent<Animation>().Sample();
			MyParent.GetComponent<Animation>().Stop();
			
		}
		
		GUILayout.EndArea();
	}
}
