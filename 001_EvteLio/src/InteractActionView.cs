using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Uses the interactive object the current unit faces, at once.
/// </summary>
public class InteractActionView : ActionView
{
	/// <summary>
	/// The object unit with interactive logic on the tile the current unit faces, or null.
	/// </summary>
	public SHUnit InteractiveObject
	{
		get
		{
			SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
			if (unit == null || unit.SafeTile == null)
			{
				return null;
			}
			SHTileModel tile = unit.GetFacingTile();
			if (tile == null || tile.IsEmpty())
			{
				return null;
			}
			SHUnit objectUnit = tile.Unit;
			return objectUnit.InteractiveLogic != null ? objectUnit : null;
		}
	}

	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		SHUnit objectUnit = InteractiveObject;
		return objectUnit != null && !unit.IsFree() && unit.AP >= objectUnit.InteractiveLogic.GetCost();
	}

	public override void SelectAction(params object[] args)
	{
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		ActionManager.Instance.PerformAction(new InteractAction(unit, InteractiveObject));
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
