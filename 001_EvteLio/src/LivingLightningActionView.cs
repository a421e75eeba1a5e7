using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// The librarian's living lightning: the first target is an enemy the librarian sees; the bolt
/// then jumps on by itself.
/// </summary>
public class LivingLightningActionView : ActionView
{
	private List<SHTileModel> GetAvailableTiles(SHUnit unit)
	{
		List<SHTileModel> result = new List<SHTileModel>();
		foreach (SHTileModel tile in unit.GetLoSTiles())
		{
			if (tile.IsEmpty())
			{
				continue;
			}
			SHUnit target = tile.Unit;
			if (target.IsEnemy(unit) && !target.IsFree() && target.ClassID != UnitClassID.Broodlord)
			{
				result.Add(tile);
			}
		}
		return result;
	}

	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit == null || unit.ClassID != UnitClassID.Librarian || unit.PsiPowerUsed || unit.PsiPoints < LivingLightningAction.PsiCost)
		{
			return false;
		}
		return GetAvailableTiles(unit).Count > 0;
	}

	public override void SelectAction(params object[] args)
	{
		usableTiles.Clear();
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		List<SHTileModel> tiles = GetAvailableTiles(unit);
		foreach (SHTileModel tile in tiles)
		{
			usableTiles.Add(tile);
		}
		if (tiles.Count > 0)
		{
			ViewManager.Instance.SelectBattleTiles(unit, tiles);
		}
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		ActionManager.Instance.PerformAction(new LivingLightningAction(unit, actionData["tile"] as SHTileModel));
	}

	public override bool CanDefault()
	{
		return false;
	}
}
