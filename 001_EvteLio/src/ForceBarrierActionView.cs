using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// The librarian's force barrier: raised on a free tile the librarian sees within the placing
/// range.
/// </summary>
public class ForceBarrierActionView : LibrarianPowerActionView
{
	protected override int PsiCost
	{
		get { return ForceBarrierAction.PsiCost; }
	}

	protected override List<SHTileModel> GetAvailableTiles(SHUnit unit)
	{
		List<SHTileModel> result = new List<SHTileModel>();
		foreach (SHTileModel tile in unit.GetLoSTiles())
		{
			if (tile.IsGame && tile.IsEmpty() && tile.GetBoxDistance(unit.SafeTile) <= ForceBarrierAction.PlaceRange
				&& tile.GetLevelObject<ForceBarrier>() == null)
			{
				result.Add(tile);
			}
		}
		return result;
	}

	protected override IAction CreateAction(SHUnit unit, SHTileModel tile)
	{
		return new ForceBarrierAction(unit, tile);
	}
}
