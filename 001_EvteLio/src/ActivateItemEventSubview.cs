using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Plays an attack of one weapon family for the AttackEventView, and previews the tiles the
/// weapon would affect while a target is confirmed.
/// </summary>
public class ActivateItemEventSubview
{
	public virtual IEnumerator AnimateAttack(AttackEvent attackEvent)
	{
		yield break;
	}

	public virtual void ConfirmationTileChanged(SHUnitItem selectedUnitItem, ArrayList usableTiles, SHTileModel targetTile)
	{
	}
}
