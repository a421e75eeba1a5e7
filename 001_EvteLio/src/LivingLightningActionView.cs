using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// The librarian's living lightning: the first target is an enemy the librarian sees; the bolt
/// then jumps on by itself.
/// </summary>
public class LivingLightningActionView : LibrarianPowerActionView
{
	protected override int PsiCost
	{
		get { return LivingLightningAction.PsiCost; }
	}

	protected override List<SHTileModel> GetAvailableTiles(SHUnit unit)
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

	protected override IAction CreateAction(SHUnit unit, SHTileModel tile)
	{
		return new LivingLightningAction(unit, tile);
	}
}
