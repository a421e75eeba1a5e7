using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model.Actions;

/// <summary>
/// Debug command: puts a new alien unit of the given kind (args: SHID, facing, blip size) on a
/// free board tile.
/// </summary>
public class CheatPlaceUnitActionView : ActionView
{
	private UnitSHID shid;
	private UnitDirections direction;
	private int capacity;

	public override bool IsAvaliable(params object[] args)
	{
		return true;
	}

	public override void SelectAction(params object[] args)
	{
		shid = (UnitSHID)args[0];
		direction = (UnitDirections)args[1];
		capacity = args.Length > 2 ? (int)args[2] : 1;

		usableTiles.Clear();
		foreach (SHTileModel tile in SHModel.Instance.Grid.Tiles)
		{
			if (tile.IsGame && tile.IsEmpty())
			{
				usableTiles.Add(tile);
			}
		}
	}

	public override void PerformAction(Hashtable actionData)
	{
		ActionManager.Instance.PerformAction(new CheatPlaceUnitAction(shid, direction, capacity, actionData["tile"] as SHTileModel));
	}

	public override bool CanDefault()
	{
		return false;
	}
}
