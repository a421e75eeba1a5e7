/*
 * Shows a character picker in the top-right corner. Each choice activates one of seven character
 * objects, hides the other six and then arms the shown one. Start makes the same choice as the
 * Noctis button. SetWeapon toggles the three shared weapon objects for the chosen kit, then
 * reparents each shown weapon onto the given hand node. Every prefab and weapon field must be
 * assigned, because each click touches all of them.
 */
using UnityEngine;

public class TestAnimationMaster : MonoBehaviour {
	
	public GameObject GenestealerPrefab;
	public GameObject NoctisPrefab;
	public GameObject ZaelPrefab;
	public GameObject LorenzoPrefab;
	public GameObject BroodlordPrefab;
	public GameObject OmnioPrefab;
	public GameObject ServitorPrefab;
	
	/// <summary>
	/// Only these hand nodes are ever passed to SetWeapon. The Genestealer, Broodlord and Servitor
	/// choices pass null.
	/// </summary>
	public GameObject NoctisRightHand;
	public GameObject ZaelRightHand;
	public GameObject LorenzoRightHand;
	public GameObject LorenzoLeftHand;
	public GameObject OmnioRightHand;
	
	/// <summary>
	/// There is one instance of each weapon, and it moves between characters by reparenting.
	/// </summary>
	public GameObject stormBolter;
	public GameObject heavyFlamer;
	public GameObject powerSword;
	
	/// <summary>
	/// PowerSword shows the storm bolter as well, in the right hand, with the sword in the left.
	/// </summary>
	enum Weapon {
		None,
		Bolter,
		Flamer,
		PowerSword
	}
	
	
	// Use this for initialization
	void Start () {
		GenestealerPrefab.SetActive(false);
		NoctisPrefab.SetActive(true);
		ZaelPrefab.SetActive(false);
		LorenzoPrefab.SetActive(false);
		BroodlordPrefab.SetActive(false);
		OmnioPrefab.SetActive(false);
		ServitorPrefab.SetActive(false);
		
		SetWeapon(Weapon.Bolter, NoctisRightHand, null);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI () {
		// The x position is 216 pixels left of the width from ScreenUtils. That leaves a 16 pixel
		// margin beside the 200 pixel column.
		GUILayout.BeginArea(new Rect(ScreenUtils.GetScreenWidth(ScreenType.TV) - 216, 16, 200, 500));

		if (GUILayout.Button("Quit")) {
			// Application.Quit has no effect in the editor's play mode.
			Application.Quit();
		}
				
		GUILayout.Label("Character");
		if (GUILayout.Button("Noctis")) {
			GenestealerPrefab.SetActive(false);
			NoctisPrefab.SetActive(true);
			ZaelPrefab.SetActive(false);
			LorenzoPrefab.SetActive(false);
			BroodlordPrefab.SetActive(false);
			OmnioPrefab.SetActive(false);
			ServitorPrefab.SetActive(false);
			SetWeapon(Weapon.Bolter, NoctisRightHand, null);
		}
		if (GUILayout.Button("Zael")) {
			GenestealerPrefab.SetActive(false);
			NoctisPrefab.SetActive(false);
			ZaelPrefab.SetActive(true);
			LorenzoPrefab.SetActive(false);
			BroodlordPrefab.SetActive(false);
			OmnioPrefab.SetActive(false);
			ServitorPrefab.SetActive(false);
			SetWeapon(Weapon.Flamer, ZaelRightHand, null);
		}
		if (GUILayout.Button("Lorenzo")) {
			GenestealerPrefab.SetActive(false);
			NoctisPrefab.SetActive(false);
			ZaelPrefab.SetActive(false);
			LorenzoPrefab.SetActive(true);
			BroodlordPrefab.SetActive(false);
			OmnioPrefab.SetActive(false);
			ServitorPrefab.SetActive(false);
			SetWeapon(Weapon.PowerSword, LorenzoRightHand, LorenzoLeftHand);
		}
		if (GUILayout.Button("Omnio")) {
			GenestealerPrefab.SetActive(false);
			NoctisPrefab.SetActive(false);
			ZaelPrefab.SetActive(false);
			LorenzoPrefab.SetActive(false);
			BroodlordPrefab.SetActive(false);
			OmnioPrefab.SetActive(true);
			ServitorPrefab.SetActive(false);
			SetWeapon(Weapon.Bolter, OmnioRightHand, null);
		}
		
		if (GUILayout.Button("Genestealer")) {
			GenestealerPrefab.SetActive(true);
			NoctisPrefab.SetActive(false);
			ZaelPrefab.SetActive(false);
			LorenzoPrefab.SetActive(false);
			BroodlordPrefab.SetActive(false);
			OmnioPrefab.SetActive(false);
			ServitorPrefab.SetActive(false);
			// None hides all three weapons, but they stay parented to the last hand they were
			// attached to.
			SetWeapon(Weapon.None, null, null);
		}
		
		if (GUILayout.Button("Broodlord")) {
			GenestealerPrefab.SetActive(false);
			NoctisPrefab.SetActive(false);
			ZaelPrefab.SetActive(false);
			LorenzoPrefab.SetActive(false);
			BroodlordPrefab.SetActive(true);
			OmnioPrefab.SetActive(false);
			ServitorPrefab.SetActive(false);
			SetWeapon(Weapon.None, null, null);
		}
		
		if (GUILayout.Button("Servitor")) {
			GenestealerPrefab.SetActive(false);
			NoctisPrefab.SetActive(false);
			ZaelPrefab.SetActive(false);
			LorenzoPrefab.SetActive(false);
			BroodlordPrefab.SetActive(false);
			OmnioPrefab.SetActive(false);
			ServitorPrefab.SetActive(true);
			SetWeapon(Weapon.None, null, null);
		}
		
		GUILayout.EndArea();
		
		
	}
	
	/// <summary>
	/// First sets each weapon's active state for the kit, then parents the shown weapons to the
	/// hands. A null hand leaves that weapon shown but where it was, and only a message is logged.
	/// </summary>
	void SetWeapon(Weapon weapon, GameObject currentModelRightHand, GameObject currentModelLeftHand) {
		if (weapon == Weapon.None) {
			stormBolter.SetActive(false);
			heavyFlamer.SetActive(false);
			powerSword.SetActive(false);
		}
		else if (weapon == Weapon.Bolter) {
			stormBolter.SetActive(true);
			heavyFlamer.SetActive(false);
			powerSword.SetActive(false);
			
			if (currentModelRightHand != null) {
				// Setting transform.parent keeps the world pose. The local position and rotation
				// are reset right after so the weapon sits exactly on the hand node's origin.
				stormBolter.transform.parent = currentModelRightHand.transform;
				stormBolter.transform.localPosition = Vector3.zero;
				stormBolter.transform.localRotation = Quaternion.identity;
			}
			else {
				Debug.Log("RightHandWeaponNode not found");	
			}
			
		}
		else if (weapon == Weapon.Flamer) {
			stormBolter.SetActive(false);
			heavyFlamer.SetActive(true);
			powerSword.SetActive(false);
			
			if (currentModelRightHand != null) {
				heavyFlamer.transform.parent = currentModelRightHand.transform;
				heavyFlamer.transform.localPosition = Vector3.zero;
				heavyFlamer.transform.localRotation = Quaternion.identity;
			}
			else {
				Debug.Log("RightHandWeaponNode not found");	
			}
		}
		else if (weapon == Weapon.PowerSword) {
			stormBolter.SetActive(true);
			heavyFlamer.SetActive(false);
			powerSword.SetActive(true);
			
			if (currentModelRightHand != null) {
				stormBolter.transform.parent = currentModelRightHand.transform;
				stormBolter.transform.localPosition = Vector3.zero;
				stormBolter.transform.localRotation = Quaternion.identity;
			}
			else {
				Debug.Log("RightHandWeaponNode not found");	
			}
			// The left hand is checked on its own, so a missing left node still lets the bolter
			// attach to the right hand.
			if (currentModelLeftHand != null) {
				powerSword.transform.parent = currentModelLeftHand.transform;
				powerSword.transform.localPosition = Vector3.zero;
				powerSword.transform.localRotation = Quaternion.identity;
			}
			else {
				Debug.Log("LeftHandWeaponNode not found");	
			}
		}
	}
}
