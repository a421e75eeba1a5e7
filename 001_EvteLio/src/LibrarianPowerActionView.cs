using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// A librarian power aimed at a tile: offered while the current unit is a librarian with the psi
/// points for it and no power used this turn, on the tiles the power can take.
/// </summary>
public abstract class LibrarianPowerActionView : ActionView
{
	protected abstract int PsiCost { get; }

	protected abstract List<SHTileModel> GetAvailableTiles(SHUnit unit);

	protected abstract IAction CreateAction(SHUnit unit, SHTileModel tile);

	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit == null || unit.ClassID != UnitClassID.Librarian || unit.PsiPowerUsed || unit.PsiPoints < PsiCost)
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
		ActionManager.Instance.PerformAction(CreateAction(unit, actionData["tile"] as SHTileModel));
	}

	public override bool CanDefault()
	{
		return false;
	}
}
