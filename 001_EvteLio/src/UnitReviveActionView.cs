/*
 * Offers and runs the revive action for the unit whose turn it is. IsAvaliable needs a current
 * unit with a SafeTile, IsFree() false, at least 1 AP and a target from GetTarget; PerformAction
 * then hands that unit and target to the ActionManager as a UnitReviveAction.
 */
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Brings round the unconscious teammate the current unit faces, at once.
/// </summary>
public class UnitReviveActionView : ActionView
{
	/// <summary>
	/// Only the facing tile is checked: a missing or empty tile gives null, and so does an occupant
	/// that is an enemy, conscious or Dormant.
	/// </summary>
	private SHUnit GetTarget(SHUnit unit)
	{
		SHTileModel tile = unit.GetFacingTile();
		if (tile == null || tile.IsEmpty())
		{
			return null;
		}
		SHUnit target = tile.Unit;
		return (!target.IsEnemy(unit) && target.Unconscious && !target.Dormant) ? target : null;
	}

	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit == null || unit.SafeTile == null || unit.IsFree() || unit.AP < 1)
		{
			return false;
		}
		return GetTarget(unit) != null;
	}

	public override void SelectAction(params object[] args)
	{
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		// The target is found again from the current facing tile, so this relies on IsAvaliable
		// having been checked against the same board.
		ActionManager.Instance.PerformAction(new UnitReviveAction(unit, GetTarget(unit)));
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
