/*
 * Lets a user cycle a terminator model's armour parts and weapon set with GUI buttons. Awake
 * parses terminatorConfig into eleven indices, and Reset applies them by deactivating every object
 * in each group and activating the selected one. Each button advances one index and calls Reset.
 * The label rebuilds the code each pass in the same order Awake parses, so the shown text can be
 * pasted back into terminatorConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class TerminatorCustomizer : MonoBehaviour {
	
	
	// helmets
	public List<GameObject> helmets;
	/// <summary>
	/// 1-based. Reset activates helmets[currentHelmetIdx-1], so the value must be from 1 to
	/// helmets.Count. The same holds for the belt, chest, crux, pauldron and both shin indices.
	/// </summary>
	int currentHelmetIdx;
	
	// belts
	public List<GameObject> belts;
	int currentBeltIdx;
	
	// chests
	public List<GameObject> chests;
	int currentChestIdx;
	
	// cruxs
	public List<GameObject> cruxs;
	int currentCruxIdx;
	
	// pauldrons
	public List<GameObject> pauldrons;
	int currentPauldronIdx;
	
	
	// left shins
	public List<GameObject> leftShins;
	int currentLeftShinIdx;
	
	// right shins
	public List<GameObject> rightShins;
	int currentRightShinIdx;
	
	// trophies
	public List<GameObject> trophies;
	/// <summary>
	/// 0 means no trophy, and 1 to trophies.Count selects one. The shoulder shield and purity seal
	/// indices follow the same rule.
	/// </summary>
	int currentTrophyIdx;
	
	// shoulder shields
	public List<GameObject> shoulderShields;
	int currentShoulderShieldIdx;
	
	// purity seals
	public List<GameObject> puritySeals;
	int currentPuritySealIdx;
	
	
	// weapons configs
	public GameObject powerFist;
	public GameObject regularRightFist;
	
	public GameObject chainFist;
	
	public GameObject lightningClaws;
	
	public GameObject thunderHammer;
	public GameObject stormShield;
	
	/// <summary>
	/// 0 to 3 picks one of the four weapon sets in Reset's switch. Any other value leaves every
	/// weapon hidden.
	/// </summary>
	int currentWeaponConfig;
	
	

	
	/// <summary>
	/// Eleven integers joined by '_': weapon, helmet, belt, chest, crux, pauldron, left shin, right
	/// shin, trophy, shoulder shield, purity seal. The default picks weapon set 0, the first of
	/// every required part, and no trophy, shield or seal.
	/// </summary>
	public string terminatorConfig = "0_1_1_1_1_1_1_1_0_0_0";
	
	void Awake(){
		
		// parse config details
		string[] configParams = terminatorConfig.Split('_');
		// The string needs at least eleven parts, or the indexing throws. A part that fails
		// TryParse leaves its field at 0, which Reset turns into index -1 for the 1-based groups.
		int.TryParse(configParams[0], out currentWeaponConfig);
		int.TryParse(configParams[1], out currentHelmetIdx);
		int.TryParse(configParams[2], out currentBeltIdx);
		int.TryParse(configParams[3], out currentChestIdx);
		int.TryParse(configParams[4], out currentCruxIdx);
		int.TryParse(configParams[5], out currentPauldronIdx);
		int.TryParse(configParams[6], out currentLeftShinIdx);
		int.TryParse(configParams[7], out currentRightShinIdx);
		int.TryParse(configParams[8], out currentTrophyIdx);
		int.TryParse(configParams[9], out currentShoulderShieldIdx);
		int.TryParse(configParams[10], out currentPuritySealIdx);	
		
		// deactivate not selected elements
		Reset();
	}
	
	/// <summary>
	/// All buttons and the configuration label sit in a 300x400 area at the screen's top-left
	/// corner.
	/// </summary>
	void OnGUI(){
		
		GUILayout.BeginArea(new Rect(0,0,300,400));
		
		// Helmets
		if (GUILayout.Button("Helmet")) {
			// Required parts wrap back to 1. With 3 helmets the index runs 1, 2, 3, 1, so there is
			// never a bare slot.
			currentHelmetIdx++;
			if(currentHelmetIdx > helmets.Count){
				currentHelmetIdx = 1;
			}
			
			Reset();
		}
		
		// belts
		if (GUILayout.Button("Belt")) {
			currentBeltIdx++;
			if(currentBeltIdx > belts.Count){
				currentBeltIdx = 1;
			}
			Reset();
		}
		
		// chests
		if (GUILayout.Button("Chest")) {
			currentChestIdx++;
			if(currentChestIdx > chests.Count){
				currentChestIdx = 1;
			}
			Reset();
		}
		
		// cruxs
		if (GUILayout.Button("Crux")) {
			currentCruxIdx++;
			if(currentCruxIdx > cruxs.Count){
				currentCruxIdx = 1;
			}
			Reset();
		}
		
		// pauldrons
		if (GUILayout.Button("Pauldron")) {
			currentPauldronIdx++;
			if(currentPauldronIdx > pauldrons.Count){
				currentPauldronIdx = 1;
			}
			Reset();
		}
		
		// left shins
		if (GUILayout.Button("Left Shin")) {
			currentLeftShinIdx++;
			if(currentLeftShinIdx > leftShins.Count){
				currentLeftShinIdx = 1;
			}
			Reset();
		}
		
		// right shins
		if (GUILayout.Button("Right Shin")) {
			currentRightShinIdx++;
			if(currentRightShinIdx > rightShins.Count){
				currentRightShinIdx = 1;
			}
			Reset();
		}
		
		// trophies
		if (GUILayout.Button("Trophy")) {
			// Optional parts wrap to 0 instead. With 2 trophies the index runs 0, 1, 2, 0,
			// including the no-trophy state.
			currentTrophyIdx++;
			if(currentTrophyIdx > trophies.Count){
				currentTrophyIdx = 0;
			}
			Reset();
		}

		// Shoulder shileds
		if (GUILayout.Button("Shoulder Shield")) {
			currentShoulderShieldIdx++;
			if(currentShoulderShieldIdx > shoulderShields.Count){
				currentShoulderShieldIdx = 0;
			}
			Reset();
		}
		
		// purity seals
		if (GUILayout.Button("Purity Seal")) {
			currentPuritySealIdx++;
			if(currentPuritySealIdx > puritySeals.Count){
				currentPuritySealIdx = 0;
			}
			Reset();
		}
		
		// weapons
		if (GUILayout.Button("Weapons")) {
			// Wraps after 3 so the value stays within the four cases Reset handles.
			currentWeaponConfig++;
			if(currentWeaponConfig >= 4){
				currentWeaponConfig = 0;
			}
				
			Reset();
		}
		
		
		// Rebuilt on every GUI pass, so the label always shows the current indices.
		string commandsAfterTheElements = string.Empty;
		
		
		// preview
		commandsAfterTheElements = commandsAfterTheElements + currentWeaponConfig + "_";
		
		
		commandsAfterTheElements = commandsAfterTheElements + currentHelmetIdx + "_";
		commandsAfterTheElements = commandsAfterTheElements + currentBeltIdx + "_";
		commandsAfterTheElements = commandsAfterTheElements + currentChestIdx + "_";
		commandsAfterTheElements = commandsAfterTheElements + currentCruxIdx + "_";
		commandsAfterTheElements = commandsAfterTheElements + currentPauldronIdx + "_";
		commandsAfterTheElements = commandsAfterTheElements + currentLeftShinIdx + "_";
		commandsAfterTheElements = commandsAfterTheElements + currentRightShinIdx + "_";
		commandsAfterTheElements = commandsAfterTheElements + currentTrophyIdx + "_";		
		commandsAfterTheElements = commandsAfterTheElements + currentShoulderShieldIdx + "_";		
		commandsAfterTheElements = commandsAfterTheElements + currentPuritySealIdx;
		
		GUILayout.Label("Current terminator configuration: " + commandsAfterTheElements);
		
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Unity also invokes a method named Reset in the editor when the component is added or reset
	/// from its menu. After it runs, only the selected item in each group stays active.
	/// </summary>
	void Reset(){
		
		// deactivate all weapons and turn on one option
		powerFist.SetActive(false);
		regularRightFist.SetActive(false);
		
		chainFist.SetActive(false);
		lightningClaws.SetActive(false);
		stormShield.SetActive(false);
		thunderHammer.SetActive(false);
		
		// Set 0 is power fist with the regular right fist, 1 is chain fist with the regular right
		// fist, 2 is lightning claws alone, and 3 is storm shield with thunder hammer.
		switch(currentWeaponConfig){
			case 0:
				powerFist.SetActive(true);
				regularRightFist.SetActive(true);
				break;
			case 1:
				chainFist.SetActive(true);
				regularRightFist.SetActive(true);
				break;
			case 2:
				lightningClaws.SetActive(true);
				break;
			case 3:
				stormShield.SetActive(true);
				thunderHammer.SetActive(true);
				break;
		}
		
		
		
		// deactivate all helmets and turn on one option
		foreach(GameObject helmet in helmets){
			helmet.SetActive(false);
		}
		
		// Index 2 activates helmets[1]. An index of 0, or one above the count, throws
		// ArgumentOutOfRangeException.
		helmets[currentHelmetIdx-1].SetActive(true);
		
		
		// deactivate all belts and turn on one option
		foreach(GameObject belt in belts){
			belt.SetActive(false);
		}
		
		belts[currentBeltIdx-1].SetActive(true);
		
		
		// deactivate all chests and turn on one option
		foreach(GameObject chest in chests){
			chest.SetActive(false);
		}
		
		chests[currentChestIdx-1].SetActive(true);
		
		
		// deactivate all cruxs and turn on one option
		foreach(GameObject crux in cruxs){
			crux.SetActive(false);
		}
		
		cruxs[currentCruxIdx-1].SetActive(true);
		
		
		// deactivate all pauldrons and turn on one option
		foreach(GameObject pauldron in pauldrons){
			pauldron.SetActive(false);
		}

		pauldrons[currentPauldronIdx-1].SetActive(true);
		
		
		
		// deactivate all left shins and turn on one option
		foreach(GameObject leftShin in leftShins){
			leftShin.SetActive(false);
		}

		leftShins[currentLeftShinIdx-1].SetActive(true);
		
		
		// deactivate all right shins and turn on one option
		foreach(GameObject rightShin in rightShins){
			rightShin.SetActive(false);
		}

		rightShins[currentRightShinIdx-1].SetActive(true);
		
		
		
		// deactivate all trophies  
		foreach(GameObject trophy in trophies){
			trophy.SetActive(false);
		}

		// activate selected trophy if not zero
		if(currentTrophyIdx != 0){
			// Same 1-based mapping as the required parts once 0 is excluded: index 2 shows
			// trophies[1].
			trophies[currentTrophyIdx-1].SetActive(true);
		}
			
			

		
		
		// deactivate all shoulder shields  
		foreach(GameObject shoulderShield in shoulderShields){
			shoulderShield.SetActive(false);
		}

		// activate selected shoulder shield if not zero
		if(currentShoulderShieldIdx != 0){
			shoulderShields[currentShoulderShieldIdx-1].SetActive(true);
		}
		
		
		
		// deactivate all purity seals  
		foreach(GameObject puritySeal in puritySeals){
			puritySeal.SetActive(false);
		}

		// activate selected purity seal if not zero
		if(currentPuritySealIdx != 0){
			puritySeals[currentPuritySealIdx-1].SetActive(true);
		}
	
	}

	
	
}
