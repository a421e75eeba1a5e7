using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model.Actions;

/// <summary>
/// Debug command: reports the distances from the current unit to the tile picked on the board.
/// </summary>
public class CheatTestDistanceActionView : ActionView
{
	public override bool IsAvaliable(params object[] args)
	{
		return SHTurnController.Instance.GetCurrentUnit() != null;
	}

	public override void SelectAction(params object[] args)
	{
		usableTiles.Clear();
		foreach (SHTileModel tile in SHModel.Instance.Grid.Tiles)
		{
			if (tile.IsGame)
			{
				usableTiles.Add(tile);
			}
		}
	}

	public override void PerformAction(Hashtable actionData)
	{
		ActionManager.Instance.PerformAction(new CheatTestDistanceAction(actionData["tile"] as SHTileModel));
	}

	public override bool CanDefault()
	{
		return false;
	}
}
