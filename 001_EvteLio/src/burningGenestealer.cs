/*
 * Panel that plays the flame death clip with the flame effect on, while Reset queues the idle clip
 * and turns the flames off. Both use 0.4 s cross-fades that wait for clips already playing to
 * stop.
 */
using UnityEngine;


public class burningGenestealer : MonoBehaviour 
{

	
	public GameObject GenestealerAnimator;
	
	public GameObject FlameFX;
	
	
	void Start(){
	}
	
	void Update(){
		
	}
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(16, 16, 250, 700));
		GUILayout.Label("Genestealer Burning Fun-Fun");	
			
		if (GUILayout.Button("BURN! HERETIC!!")) {
			
			GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("deathByFlames", 0.4f, QueueMode.CompleteOthers);
			
			FlameFX.SetActive(true);
			
			
		}
		
		if (GUILayout.Button("Reset")) {
			
			GenestealerAnimator.GetComponent<Animation>().CrossFadeQueued("idleLOS", 0.4f, QueueMode.CompleteOthers);
			
			FlameFX.SetActive(false);
			
			
		}
		
		GUILayout.EndArea();
	}
}
