/*
 * Lets the current unit use its zone's action only while it stands on a tile, IsFree() is false,
 * and the zone's AP cost and condition are met; performing sends a CustomAction at once, with no
 * tile to pick.
 */
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.MissionControlSystem;

/// <summary>
/// Runs the action of the mission's action zone the current unit stands in, at once.
/// </summary>
public class CustomActionView : ActionView
{
	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit == null || unit.SafeTile == null || unit.IsFree())
		{
			return false;
		}
		ActionZoneEntity zone = unit.SafeTile.GetZone<ActionZoneEntity>();
		// Equal AP is enough: a unit with 1 AP passes a zone cost of 1.
		return zone != null && unit.AP >= zone.APRequired && zone.CheckCondition();
	}

	public override void SelectAction(params object[] args)
	{
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		ActionManager.Instance.PerformAction(new CustomAction(unit));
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
