/*
 * Action view that performs an OverwatchAction with true as its second argument for the current
 * unit as soon as it is chosen; nothing is targeted, so SelectAction is empty.
 */
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Puts the current unit on guard, at once: a close combat stance paid like overwatch.
/// </summary>
public class GuardActionView : ActionView
{
	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		// Guard needs a current unit for which IsFree is false, with at least
		// OverwatchAction.APCost AP and not already in guard mode; it also needs a close weapon.
		if (unit == null || unit.IsFree() || unit.AP < OverwatchAction.APCost || unit.GuardMode)
		{
			return false;
		}
		return unit.GetCloseWeapon() != null;
	}

	public override void SelectAction(params object[] args)
	{
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		ActionManager.Instance.PerformAction(new OverwatchAction(unit, true));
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
