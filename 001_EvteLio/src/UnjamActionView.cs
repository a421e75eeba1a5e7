/*
 * Offers the unjam action only when the current unit has at least UnjamAction.APCost AP, IsFree()
 * is false and its ranged weapon is jammed; PerformAction passes that unit and its ranged weapon
 * to the ActionManager.
 */
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Clears the jam of the current unit's ranged weapon, at once.
/// </summary>
public class UnjamActionView : ActionView
{
	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit == null || unit.IsFree() || unit.AP < UnjamAction.APCost)
		{
			return false;
		}
		SHWeapon weapon = unit.GetRangeWeapon();
		// A unit with no ranged weapon gives false rather than an exception.
		return weapon != null && weapon.Jammed;
	}

	public override void SelectAction(params object[] args)
	{
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		ActionManager.Instance.PerformAction(new UnjamAction(unit, unit.GetRangeWeapon()));
	}

	public override bool CanDefault()
	{
		return false;
	}

	public override bool IsImmediate()
	{
		return true;
	}
}
