using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Opens or closes the door the current unit faces, at once.
/// </summary>
public class ActivateObjectActionView : ActionView
{
	/// <summary>
	/// The door on the tile the current unit faces, or null.
	/// </summary>
	public SHDoor GetDoor()
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit == null || unit.SafeTile == null)
		{
			return null;
		}
		SHTileModel tile = unit.GetFacingTile();
		return tile != null ? tile.GetLevelObject<SHDoor>() : null;
	}

	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit == null || unit.IsFree() || unit.AP < LevelObjectAction.APCost)
		{
			return false;
		}
		SHDoor door = GetDoor();
		return door != null && !door.Crashed && !door.Jammed && !door.Sealed;
	}

	public override void SelectAction(params object[] args)
	{
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		ActionManager.Instance.PerformAction(new LevelObjectAction(unit, GetDoor()));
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
