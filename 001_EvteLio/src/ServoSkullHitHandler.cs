/*
 * Shows how many servo skulls a unit has left by toggling two child objects. It reads
 * ServoSkullLogic.Field on every hit or state refresh.
 */
using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

public class ServoSkullHitHandler : MonoBehaviour, UnitHitHandler {
	public GameObject servo1;
	public GameObject servo2;

	private UnitManager unitManager;

	public void Init(UnitManager unitManager) {
		this.unitManager = unitManager;
	}

	/// <summary>
	/// A hit only triggers a refresh. The attacker, weapon and arguments are not used.
	/// </summary>
	public void Hit(SHUnit attacker, SHWeapon weapon, Hashtable arguments) {
		UpdateHitState();
	}

	public void UpdateHitState() {
		SHUnit unit = unitManager.Unit;

		// A value above 1 shows both skulls, 1 shows only servo2 and 0 hides both. A negative
		// value leaves the objects as they were.
		if (unit.ServoSkullLogic.Field > 1) {
			servo1.SetActive(true);
			servo2.SetActive(true);
		}

		if (unit.ServoSkullLogic.Field == 1) {
			servo1.SetActive(false);
			servo2.SetActive(true);
		} else if (unit.ServoSkullLogic.Field == 0) {
			servo1.SetActive(false);
			servo2.SetActive(false);
		}
	}

	// Use this for initialization
	void Awake() {
	}

	void Start() {
	}

	// Update is called once per frame
	void Update() {
	}

	// LateUpdate is called once per frame after all
	void LateUpdate() {
	}
}
