/*
 * Drives a melee animation preview scene from a button panel. Each button shows or hides the
 * terminator and genestealer models, then queues clips on their Animation components with
 * 0.2-second cross-fades. CompleteOthers makes a clip wait until the clips already playing stop,
 * and PlayNow starts a clip at once. A counter makes one button toggle the corridor walls. Start
 * sets the first visible state before the panel is drawn.
 */
using UnityEngine;


public class MeleeCombatAnimation : MonoBehaviour 
{

	
	/// <summary>
	/// Shown or hidden each GUI pass according to corridorState.
	/// </summary>
	public GameObject Corridor;
	
	public GameObject PowerFistCharacter;
	public GameObject PowerFistHand;
	
	public GameObject PowerSwordCharacter;
	public GameObject PowerSwordHand;
	
	public GameObject GenestealerCharacter;
	public GameObject GenestealerVictimCharacter;
	
	public GameObject stormBolter;
	public GameObject powerSword;
	
	
	
	/// <summary>
	/// Matches corridorState's starting value of 0 (walls hidden) and shows the power-fist model as
	/// the first variant.
	/// </summary>
	void Start(){
		Corridor.SetActive(false);
		
		PowerFistCharacter.SetActive(true);
		PowerSwordCharacter.SetActive(false);
	}
	
	/// <summary>
	/// Only 0 (walls off) and 1 (walls on) last beyond one pass; 2 is reset to 0 in the same OnGUI
	/// call that reaches it.
	/// </summary>
	private int corridorState;
	
	
	/// <summary>
	/// Unity calls OnGUI several times per frame for layout and repaint events. GUILayout.Button
	/// returns true only for the event that carries the click, so each press queues its clips once.
	/// </summary>
	void OnGUI()
	{
		
			
		// Every control below is laid out inside this 200x500 area at (16,16), which must stay
		// paired with the EndArea call at the end.
		GUILayout.BeginArea(new Rect(16, 16, 200, 500));
		GUILayout.Label("Combat Animation");
		
		
		
		
		// Power-fist variant: shows the fist model and hides the sword model before queuing the
		// kill and the return to idle.
		if (GUILayout.Button("Terminator Power Fist 01")) {
			
			PowerFistCharacter.SetActive(true);
			PowerSwordCharacter.SetActive(false);
			
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("deathByPowerFist-02", 0.2f, QueueMode.CompleteOthers);
			
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("MeleePowerFistPunch-01", 0.2f, QueueMode.CompleteOthers);
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("Idle01", 0.2f, QueueMode.PlayNow);
			
			
		}
		
		// Same sequence as the power-fist button, with the sword model and its own death clip on
		// the genestealer.
		if (GUILayout.Button("Terminator Power Sword 01")) {
			
			PowerFistCharacter.SetActive(false);
			PowerSwordCharacter.SetActive(true);
			
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("deathByPowerSword-01", 0.2f, QueueMode.CompleteOthers);
			
			PowerSwordCharacter.GetComponent<Animation>().CrossFadeQueued("PowerSwordStab", 0.2f, QueueMode.CompleteOthers);
			PowerSwordCharacter.GetComponent<Animation>().CrossFadeQueued("Idle01", 0.2f, QueueMode.PlayNow);
			
			
		}
		
		
		
		
		
		
		// Manual animations   =====================================================
		
		
		
		if (GUILayout.Button("Genestealer MeleeKill-01")) {
			
			// Kills played by the genestealer hide both terminator models and show the victim
			// model instead.
			PowerFistCharacter.SetActive(false);
			PowerSwordCharacter.SetActive(false);
			
			// No code in this class deactivates the victim model again, so it stays visible after
			// later presses of the fist or sword buttons.
			GenestealerVictimCharacter.SetActive(true);
			
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("meleeKill-01", 0.2f, QueueMode.CompleteOthers);
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.PlayNow);
			
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("FrontMeleeDeath", 0.2f, QueueMode.CompleteOthers);
		}
		
		
		if (GUILayout.Button("Genestealer MeleeKill-02")) {
			
			PowerFistCharacter.SetActive(false);
			PowerSwordCharacter.SetActive(false);
			
			GenestealerVictimCharacter.SetActive(true);
			
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("meleeKill-02", 0.2f, QueueMode.CompleteOthers);
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.PlayNow);
			
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("FrontMeleeDeath", 0.2f, QueueMode.CompleteOthers);
		}
		
		// The three duel buttons start both models on the shared PFvsGS-01 clip, then queue clips
		// that decide the outcome: here the genestealer kill.
		if (GUILayout.Button("PF vs GS: GS Wins")) {
			
			PowerFistCharacter.SetActive(false);
			PowerSwordCharacter.SetActive(false);
			
			GenestealerVictimCharacter.SetActive(true);
			
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("PFvsGS-01", 0.2f, QueueMode.CompleteOthers);
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("meleeKill-02", 0.2f, QueueMode.PlayNow);
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.PlayNow);
			
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("PFvsGS-01", 0.2f, QueueMode.CompleteOthers);
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("FrontMeleeDeath", 0.2f, QueueMode.PlayNow);
		}
		
		
		// Outcome where the genestealer dies and the power fist finishes with its punch.
		if (GUILayout.Button("PF vs GS: PF Wins")) {
			
			PowerFistCharacter.SetActive(false);
			PowerSwordCharacter.SetActive(false);
			
			GenestealerVictimCharacter.SetActive(true);
			
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("PFvsGS-01", 0.2f, QueueMode.CompleteOthers);
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("deathByPowerFist-01", 0.2f, QueueMode.PlayNow);
			
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("PFvsGS-01", 0.2f, QueueMode.CompleteOthers);
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("MeleePowerFistPunch-01", 0.2f, QueueMode.PlayNow);
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("Idle01", 0.2f, QueueMode.PlayNow);
		}
		
		
		// Draw outcome: both models return to their idle clips.
		if (GUILayout.Button("PF vs GS: Draw")) {
			
			PowerFistCharacter.SetActive(false);
			PowerSwordCharacter.SetActive(false);
			
			GenestealerVictimCharacter.SetActive(true);
			
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("PFvsGS-01", 0.2f, QueueMode.CompleteOthers);
			GenestealerCharacter.GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.2f, QueueMode.PlayNow);
			
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("PFvsGS-01", 0.2f, QueueMode.CompleteOthers);
			PowerFistCharacter.GetComponent<Animation>().CrossFadeQueued("Idle01", 0.2f, QueueMode.PlayNow);
		}
		
		
		
		
		
		// Trace: 0 to 1 shows the walls on this pass. A second press goes 1 to 2, and 2 is reset
		// to 0 below. The walls are then hidden on the next OnGUI call, because the check for 0
		// runs before the reset.
		if (GUILayout.Button("Corridor Walls On/Off")) {
			corridorState++;
		}
		
		if(corridorState == 0)
		{
			Corridor.SetActive(false);
		}
		
		
		if(corridorState == 1)
		{
			Corridor.SetActive(true);
		}
		
		if(corridorState == 2)
		{
			corridorState = 0;
		}
		
		GUILayout.EndArea();
	}
}
