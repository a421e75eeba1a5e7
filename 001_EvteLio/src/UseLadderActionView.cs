using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model.Actions;

/// <summary>
/// Climbs the ladder on the current unit's tile, up or down, at once.
/// </summary>
public class UseLadderActionView : ActionView
{
	/// <summary>
	/// The free tile the ladder leads to, up first, or null.
	/// </summary>
	private SHTileModel GetLadderTile(SHUnit unit)
	{
		SHTileModel tile = unit.SafeTile;
		if (tile.UpTile != null && tile.UpTile.IsEmpty())
		{
			return tile.UpTile;
		}
		if (tile.DownTile != null && tile.DownTile.IsEmpty())
		{
			return tile.DownTile;
		}
		return null;
	}

	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit == null || unit.SafeTile == null || unit.IsFree())
		{
			return false;
		}
		// The climb is a move: the ladder tile must be within the path the unit's AP pays for.
		SHTileModel ladderTile = GetLadderTile(unit);
		if (ladderTile == null)
		{
			return false;
		}
		System.Collections.Generic.Dictionary<int, GamePathNode> nodes;
		PathHelper.Instance.SearchForTiles(unit.SafeTile, unit, unit.AP, unit.Direction, unit.HasFreeTurn, null, out nodes);
		return nodes.ContainsKey(ladderTile.Id);
	}

	public override void SelectAction(params object[] args)
	{
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		ActionManager.Instance.PerformAction(new SHMoveAction(unit, GetLadderTile(unit), TurnType.None));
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
