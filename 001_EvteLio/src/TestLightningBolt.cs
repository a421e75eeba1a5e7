/*
 * Test panel for a lightning-bolt prefab. It keeps at most one spawned instance, and its buttons
 * change length and angle, then reapply them through UpdateParameters.
 */
using UnityEngine;


public class TestLightningBolt : MonoBehaviour 
{

	public GameObject prefab;
	public Transform fxStartNode;
	GameObject fxObject;
	
	/// <summary>
	/// Degrees. The buttons wrap it: minus from 0 gives 360, and plus from 355 gives 0.
	/// </summary>
	float angle;
	/// <summary>
	/// Changed in steps of 2 with no bound, so it can reach zero or go negative.
	/// </summary>
	float length = 4;
	
	void Start(){
		
	}
	
	
	void OnGUI()
	{
		
			
		GUILayout.BeginArea(new Rect(16, 16, 200, 500));
		GUILayout.Label("Combat Animation");
		
		
		if (GUILayout.Button("Try it")) {
			InstantiateFX();
		}
		
		
		if (GUILayout.Button("Fuck it")) {
			DestroyFX();
		}
		
		
		if (GUILayout.Button("Length -")) {
			length -= 2;
			UpdateParameters();
		}

		if (GUILayout.Button("Length +")) {
			length += 2;
			UpdateParameters();
		}
		
		GUILayout.Label("Current length: " + length);
		
		
		
		
		if (GUILayout.Button("Angle -")) {
			angle -= 5;
			if(angle < 0){
				angle = 360;
			}
			UpdateParameters();
		}

		if (GUILayout.Button("Angle +")) {
			angle += 5;
			if(angle >= 360){
				angle = 0;
			}
			UpdateParameters();
		}
		
		GUILayout.Label("Current angle: " + angle);
		
		
		
		GUILayout.EndArea();
		
	}
	
	void DestroyFX(){
		if(fxObject != null){
			Destroy(fxObject);
			fxObject = null;
		}
	}
	
	
	void InstantiateFX(){
		
		// Destroying first keeps a single instance alive across repeated presses.
		DestroyFX();	
		fxObject = Instantiate(prefab) as GameObject;
		UpdateParameters();
	}
	
	/// <summary>
	/// Returns early when nothing is spawned, so the length and angle buttons only update their
	/// fields until Try it is pressed.
	/// </summary>
	void UpdateParameters(){
		
		if(fxObject == null)
		{
			return;
		}
		
		// reset rotation
		fxObject.transform.eulerAngles = new Vector3(90, angle, 0);
		
		LigthningBolt bolt = fxObject.GetComponent<LigthningBolt>();
		bolt.SetLength(length);
		
		
		// position
		float radA = -Mathf.Deg2Rad * angle;
		
		Vector2 rotateVector = new Vector2(0, -length);
		float x = rotateVector.x*Mathf.Cos(radA) - rotateVector.y*Mathf.Sin(radA);
		float y = rotateVector.x*Mathf.Sin(radA) + rotateVector.y*Mathf.Cos(radA);
		

		fxObject.transform.position = fxStartNode.position + Vector3.up*1.5f + new Vector3(x,0,y);
		
	}
	
	
}
