using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model.Actions;

/// <summary>
/// Uses a weapon or a kit of the current unit: a weapon marks the tiles it can attack and fires
/// at the confirmed one; a kit set down on a tile marks the tiles it may go to, any other kit is
/// activated at once.
/// </summary>
public class ActivateItemActionView : ActionView
{
	/// <summary>
	/// The item chosen with the view; args[0] of the selection.
	/// </summary>
	public SHUnitItem SelectedUnitItem { get; private set; }

	public override bool IsAvaliable(params object[] args)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		SHUnitItem item = args.Length > 0 ? args[0] as SHUnitItem : null;
		if (unit == null || item == null || unit.IsFree())
		{
			return false;
		}
		SHKit kit = item as SHKit;
		if (kit != null)
		{
			return kit.CanActivate() && unit.AP >= kit.ApCost;
		}
		SHWeapon weapon = item as SHWeapon;
		if (weapon == null || weapon.Jammed)
		{
			return false;
		}
		return weapon.GetAvailableTiles().Count > 0;
	}

	public override void SelectAction(params object[] args)
	{
		usableTiles.Clear();
		SelectedUnitItem = args[0] as SHUnitItem;
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();

		if (SelectedUnitItem is SHKit)
		{
			// A kit set down on a tile (the servo skull) waits for the tile; any other is used at once.
			ArrayList kitTiles = SelectedUnitItem.GetAvailableTiles();
			if (kitTiles.Count == 0)
			{
				ActionManager.Instance.PerformAction(new ActivateItemAction(unit, unit.SafeTile, SelectedUnitItem));
				return;
			}
			List<SHTileModel> placeTiles = new List<SHTileModel>();
			foreach (SHTileModel tile in kitTiles)
			{
				usableTiles.Add(tile);
				placeTiles.Add(tile);
			}
			ViewManager.Instance.SelectBattleTiles(unit, placeTiles);
			return;
		}

		List<SHTileModel> tiles = new List<SHTileModel>();
		ArrayList battleTiles;
		AddBattleTiles(unit, SelectedUnitItem as SHWeapon, usableTiles, tiles, true, out battleTiles);
		if (tiles.Count > 0)
		{
			ViewManager.Instance.SelectBattleTiles(unit, tiles);
		}
	}

	/// <summary>
	/// Adds the tiles the weapon can attack from the unit's tile: tiles with a target, and free
	/// tiles too when freeTiles is set and the weapon can fire at them. battleTiles gets the tiles
	/// a click on which is an attack.
	/// </summary>
	public static void AddBattleTiles(SHUnit unit, SHWeapon weapon, ArrayList usableTiles, List<SHTileModel> resTiles, bool freeTiles, out ArrayList battleTiles)
	{
		battleTiles = new ArrayList();
		if (weapon == null)
		{
			return;
		}
		foreach (SHTileModel tile in weapon.GetAvailableTiles())
		{
			bool hasTarget = !tile.IsEmpty() || tile.GetLevelObject<SHDoor>() != null;
			if (!hasTarget && !(freeTiles && weapon.CanAttackFreeTiles()))
			{
				continue;
			}
			battleTiles.Add(tile);
			resTiles.Add(tile);
			if (!usableTiles.Contains(tile))
			{
				usableTiles.Add(tile);
			}
		}
	}

	public override void PerformAction(Hashtable actionData)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		SHTileModel tile = actionData["tile"] as SHTileModel;
		ActionManager.Instance.PerformAction(new ActivateItemAction(unit, tile, SelectedUnitItem));
	}

	public override bool CanDefault()
	{
		return false;
	}

	public override bool CompareArguments(object[] args1, object[] args2)
	{
		if (args1.Length == 0 || args2.Length == 0)
		{
			return false;
		}
		return args1[0] == args2[0];
	}

	public override void ConfirmationTileChanged(SHTileModel tile)
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		ViewManager.Instance.SelectConfirmationTile(tile, ViewManager.Instance.fireTileSelectorMat);
		SHWeapon weapon = SelectedUnitItem as SHWeapon;
		if (weapon != null && weapon.CanAttackFreeTiles())
		{
			EventManager.Instance.GetSubview<HFWeaponEventSubview>().ConfirmationTileChanged(SelectedUnitItem, usableTiles, tile);
			ViewManager.Instance.ShowTileInfo(unit, tile, SelectedUnitItem, TileInfoView.TileInfoMode.Flame, weapon.ApCost);
		}
		else
		{
			ViewManager.Instance.ShowTileInfo(unit, tile, SelectedUnitItem, TileInfoView.TileInfoMode.Enemy, 0);
		}
	}

	public override void CancelAction()
	{
		ViewManager.Instance.ClearPsiAreaRange();
	}
}
