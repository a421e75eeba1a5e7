using System.Collections;
using UnityEngine;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem;


/// <summary> Unit 'hit' event handling template </summary>
public interface UnitHitHandler
{
	/// <summary>
	/// Init receives the UnitManager before Hit or UpdateHitState is called. arguments is an
	/// untyped Hashtable.
	/// </summary>
	void Init(UnitManager unitManager);

	void Hit(SHUnit attacker, SHWeapon weapon, Hashtable arguments);

  void UpdateHitState();
}
