/*
 * Drives a test scene for camera and combat animation. An immediate-mode GUI panel of buttons each
 * stages one encounter between the Genestealer and Terminator models: it places them, starts their
 * legacy Animation clips and runs a matching camera clip on ActionCamera, always with Overview
 * queued last. Ranged, flamer, assault-cannon and special-kill buttons also start
 * WaitUntilClipIsDone, which waits out the first camera clip and then moves CameraContainer. The
 * container position is therefore shared state written both by OnGUI and by pending coroutines.
 * Start sets the resting layout that the close-kill buttons also use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ActionCameraTestScene : MonoBehaviour {

	/// <summary>
	/// Model holding the Genestealer's legacy Animation component, fetched with GetComponent on
	/// every press, so it must carry one with every clip name used below; its position is set to z
	/// 2 for melee and z 6 for ranged encounters.
	/// </summary>
	public GameObject GenestealerAnimator;
	/// <summary>
	/// Terminator model with its own Animation component; buttons set only its yaw (0, 90, 180 or
	/// 270), while the turn clip belongs to TerminatorParent.
	/// </summary>
	public GameObject TerminatorAnimator;
	
	/// <summary>
	/// Camera whose Animation component must hold every camera clip named here, including Overview;
	/// WaitUntilClipIsDone also reads clip lengths from it.
	/// </summary>
	public GameObject ActionCamera;
	/// <summary>
	/// Object moved to place the camera clips: Start and most buttons reset it to the origin, and
	/// WaitUntilClipIsDone shifts it once a source clip has run.
	/// </summary>
	public GameObject CameraContainer;
	
	/// <summary>
	/// Holder with its own Animation component, whose TurnLeft clip runs while the Terminator plays
	/// Turn90Left.
	/// </summary>
	public GameObject TerminatorParent;
	
	/// <summary>
	/// Clip name set in the inspector and played on both characters right before their close-kill
	/// finishers, so it must exist on both Animation components.
	/// </summary>
	public string MeleeSequence;
	//Terminatorparent must be separated because the combat animations use whole body rotation
	
	// Use this for initialization
	void Start () {
		// A fade length of 0 snaps the camera straight to Overview, and PlayNow starts it at once
		// instead of waiting for anything already playing.
		ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.PlayNow);
		CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
		
		// Both idles blend in over 0.4 seconds, the fade used for most character clips in this
		// class.
		GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("idle-01", 0.4f, QueueMode.PlayNow);
		TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("Idle01", 0.4f, QueueMode.PlayNow);
		
		// Places the Genestealer at the 2-unit melee distance and faces the Terminator at yaw 0,
		// the same layout the close-kill buttons set.
		GenestealerAnimator.transform.position = new Vector3 (0, 0, 2f);
		TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
			
	}
	
	/// <summary>
	/// Unity calls OnGUI several times per frame for layout and input events. A Button returns true
	/// only for the event of its click, so each branch runs once per press, while code outside the
	/// branches runs on every call.
	/// </summary>
	void OnGUI() {
		// Fixed 220 by 700 pixel panel at the top left that all buttons stack inside; BeginArea
		// must stay paired with the EndArea at the end of the method.
		GUILayout.BeginArea(new Rect(16, 16, 220, 700));
			GUILayout.Label("Action Camera");
			
			// Close kill: each character first plays MeleeSequence right away, then its finisher
			// is queued with CompleteOthers, so the finisher starts only when nothing else is
			// playing on that component.
			if (GUILayout.Button("Play Close Kill #00 (right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);

				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued(MeleeSequence, 0.4f, QueueMode.PlayNow);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByPowerFist-01", 0.4f, QueueMode.CompleteOthers);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued(MeleeSequence, 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("MeleePowerFistPunch-01", 0.4f, QueueMode.CompleteOthers);
				
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 2f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);

				// Play with StopAll halts any camera clip, including an Overview queued by an
				// earlier press, before the new move begins.
				ActionCamera.GetComponent<Animation>().Play("Right_00_KillCSource", PlayMode.StopAll);
				// Queueing the same clip with CompleteOthers adds a second pass that starts when
				// the first ends; Overview is then queued behind that second pass.
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_00_KillCSource", 0f, QueueMode.CompleteOthers);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);

			}
			
			// Same staging as the right-hand close kill, but with the Left camera clip and other
			// finishers: meleeKill-02 on the Genestealer and FrontMeleeDeath on the Terminator.
			if (GUILayout.Button("Play Close Kill #00 (left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued(MeleeSequence, 0.4f, QueueMode.PlayNow);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("meleeKill-02", 0.4f, QueueMode.CompleteOthers);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued(MeleeSequence, 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("FrontMeleeDeath", 0.4f, QueueMode.CompleteOthers);
				
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 2f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Left_00_KillCSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Left_00_KillCSource", 0f, QueueMode.CompleteOthers);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);

			}
			
			// Ranged kill: the Genestealer is placed 6 units out, both characters start their
			// clips immediately, and the camera runs a two-part move.
			if (GUILayout.Button("Play Ranged Kill #00 (Left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);

				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				// The a clip plays first; the b clip is queued with CompleteOthers, so it takes
				// over when the a clip ends.
				ActionCamera.GetComponent<Animation>().Play("Left_00a_KillMSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Left_00b_KillMTarget", 0f, QueueMode.CompleteOthers);

				// Worked example: if Left_00a_KillMSource lasts 3 seconds, the coroutine moves
				// CameraContainer from the origin to (0, 0, 6), the Genestealer's spot, 3 seconds
				// from now, about when the queued b clip begins. The coroutine runs up to its
				// first yield right here, so the clip length is read during this press.
				StartCoroutine (WaitUntilClipIsDone("Left_00a_KillMSource", new Vector3 (0, 0, 6f)));
				
				// Queued after the b clip, so the camera returns to Overview once both parts end;
				// the container stays at (0, 0, 6) until a later press resets it.
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
			}
			
			// Ranged kills #01 to #03 and the Right variants below repeat this staging. They
			// differ only in the camera clip pair and in the clip passed to WaitUntilClipIsDone,
			// which must be the a clip for the container shift to line up with the handover to the
			// b clip.
			if (GUILayout.Button("Play Ranged Kill #01 (Left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Left_01a_KillMSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Left_01b_KillMTarget", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Left_01a_KillMSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
	
			}
			
			if (GUILayout.Button("Play Ranged Kill #02 (Left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Left_02a_KillMSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Left_02b_KillMTarget", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Left_02a_KillMSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
			

			}
			
			if (GUILayout.Button("Play Ranged Kill #03 (Left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Left_03a_KillMSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Left_03b_KillMTarget", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Left_03a_KillMSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
				
			}
			
			// Right-hand ranged kills keep the Genestealer and Terminator clips of the left ones;
			// only the camera clips change.
			if (GUILayout.Button("Play Ranged Kill #00 (Right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_00a_KillMSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_00b_KillMTarget", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Right_00a_KillMSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
				
			}
			
			if (GUILayout.Button("Play Ranged Kill #01 (Right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_01a_KillMSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_01b_KillMTarget", 0f, QueueMode.CompleteOthers);
				
				StartCoroutine (WaitUntilClipIsDone("Right_01a_KillMSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
				
			}
			
			if (GUILayout.Button("Play Ranged Kill #02 (Right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_02a_KillMSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_02b_KillMTarget", 0f, QueueMode.CompleteOthers);
				StartCoroutine (WaitUntilClipIsDone("Right_02a_KillMSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
				
			}
			
			if (GUILayout.Button("Play Ranged Kill #03 (Right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_03a_KillMSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_03b_KillMTarget", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Right_03a_KillMSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
			}

		
			// Flamer: only the Terminator gets a new clip, so the Genestealer keeps whatever it
			// was last playing while it is moved 6 units out.
			if (GUILayout.Button("Play Flamer #00 (Left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("HeavyFlamerShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Left_00a_HFSource", PlayMode.StopAll);
				// The second clip still starts through CompleteOthers, and the container shift is
				// still timed to the end of the first clip.
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Left_00b_HFSource", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Left_00a_HFSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
			
			}
			
			if (GUILayout.Button("Play Flamer #00 (Right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("HeavyFlamerShoot", 0.4f, QueueMode.PlayNow);
								
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_00a_HFSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_00b_HFSource", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Right_00a_HFSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
			}
			
			// Assault-cannon kill gives the Genestealer deathByStormBolter-03 and uses the same
			// timed container shift as the ranged kills.
			if (GUILayout.Button("Play AC Ranged Kill #00 (Left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-03", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("AssaultCannonShoot", 0.4f, QueueMode.PlayNow);

				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Left_00a_ACSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Left_00b_ACTarget", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Left_00a_ACSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
			
			}
			
			if (GUILayout.Button("Play AC Ranged Kill #00 (Right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-03", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("AssaultCannonShoot", 0.4f, QueueMode.PlayNow);

				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_00a_ACSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_00b_ACTarget", 0f, QueueMode.CompleteOthers);

				StartCoroutine (WaitUntilClipIsDone("Right_00a_ACSource", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
			}
			
			
			// Jam sequences leave the Genestealer where it is and start no coroutine, so the
			// container stays at the origin through the camera clip and Overview.
			if (GUILayout.Button("Play SB Jammed #00 (left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StopOverwatch", 0.4f, QueueMode.PlayNow);

				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Left_00_JamSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
			}
			
			if (GUILayout.Button("Play SB Jammed #00 (right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StopOverwatch", 0.4f, QueueMode.PlayNow);
				
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_00_JamSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
			
			}
			
			// Special kill starts the container already at (0, 0, 6), so the coroutine later
			// writes the same value and causes no jump; the camera plays a single clip before
			// Overview.
			if (GUILayout.Button("Play Spec. Kill #01 (Left)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 6f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);

				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Left_00a_GSDeathTarget", PlayMode.StopAll);
				
				StartCoroutine (WaitUntilClipIsDone("Left_00a_GSDeathTarget", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
			}
			
			if (GUILayout.Button("Play Spec. Kill #01 (Right)")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 6f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByStormBolter-01", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("StormBolterShoot", 0.4f, QueueMode.PlayNow);

				GenestealerAnimator.transform.position = new Vector3 (0, 0, 6f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 0, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_00a_GSDeathTarget", PlayMode.StopAll);
				
				StartCoroutine (WaitUntilClipIsDone("Right_00a_GSDeathTarget", new Vector3 (0, 0, 6f)));
				
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);
				
			}
			
			// Left attack: the Terminator is turned to yaw 90 and defends, then Turn90Left is
			// queued with no fade to start once the defence ends, while the Genestealer drops back
			// to idleLOS.
			if (GUILayout.Button("Play GS Left Attack #00")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("Melee-ATT-PF-LEFT", 0.4f, QueueMode.PlayNow);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.4f, QueueMode.CompleteOthers);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("Melee-DEF-PF-LEFT", 0.4f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("Turn90Left", 0f, QueueMode.CompleteOthers);
				
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 2f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 90, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_00_KillCSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_00_KillCSource", 0f, QueueMode.CompleteOthers);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);

			}
			// Outside any button, so this check runs on every OnGUI call. While the Terminator
			// reports Turn90Left as playing, TerminatorParent's rotation is zeroed and its
			// TurnLeft clip is played, again on each call for as long as the turn lasts.
			if (TerminatorAnimator.GetComponent<Animation>().IsPlaying("Turn90Left")) {
					TerminatorParent.transform.eulerAngles = new Vector3 (0, 0, 0);
					TerminatorParent.GetComponent<Animation>().Play("TurnLeft");
			}
			
			// Right and back attacks follow the left attack's layout but set yaw 270 and 180. They
			// use zero fade on the Terminator's defence and death clips and end with the
			// Genestealer on meleeKill-02 rather than an idle.
			if (GUILayout.Button("Play GS Right Attack #00")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("Melee-ATT-PF-RIGHT", 0.4f, QueueMode.PlayNow);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("meleeKill-02", 0.4f, QueueMode.CompleteOthers);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("Melee-DEF-PF-RIGHT", 0f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("FrontMeleeDeath", 0f, QueueMode.CompleteOthers);

				GenestealerAnimator.transform.position = new Vector3 (0, 0, 2f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 270, 0);
				
				// All three GS attacks reuse the right close-kill camera move, including its
				// second pass.
				ActionCamera.GetComponent<Animation>().Play("Right_00_KillCSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_00_KillCSource", 0f, QueueMode.CompleteOthers);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);

			}
			
			if (GUILayout.Button("Play GS Back Attack #00")) {
				CameraContainer.transform.position = new Vector3 (0f, 0f, 0f);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("Melee-ATT-PF-BACK", 0.4f, QueueMode.PlayNow);
				GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("meleeKill-02", 0.4f, QueueMode.CompleteOthers);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("Melee-DEF-PF-BACK", 0f, QueueMode.PlayNow);
				TerminatorAnimator.GetComponent<Animation>().CrossFadeQueued("FrontMeleeDeath", 0f, QueueMode.CompleteOthers);
				
				GenestealerAnimator.transform.position = new Vector3 (0, 0, 2f);
				TerminatorAnimator.transform.eulerAngles = new Vector3 (0, 180, 0);
				
				ActionCamera.GetComponent<Animation>().Play("Right_00_KillCSource", PlayMode.StopAll);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Right_00_KillCSource", 0f, QueueMode.CompleteOthers);
				ActionCamera.GetComponent<Animation>().CrossFadeQueued("Overview", 0f, QueueMode.CompleteOthers);


			}		
			

		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Coroutine that waits for the duration of the named ActionCamera clip and then moves
	/// CameraContainer to newCameraPosition; clip must name a state on that Animation component.
	/// Nothing cancels a pending run: if another button is pressed before the wait ends, that press
	/// resets the container to the origin, and the older coroutine then moves it when its time is
	/// up.
	/// </summary>
	protected IEnumerator WaitUntilClipIsDone (string clip, Vector3 newCameraPosition) {
		// length is the clip's duration at normal speed, read once when the coroutine starts;
		// WaitForSeconds counts scaled game time, so the wait follows Time.timeScale.
		float length = ActionCamera.GetComponent<Animation>()[clip].length;
		yield return new WaitForSeconds(length);
		// Written after the wait regardless of what other presses have done to the scene in the
		// meantime.
		CameraContainer.transform.position = newCameraPosition;
	}
}
