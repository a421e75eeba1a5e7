using System;
using System.Collections;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;


/// <summary>
/// The SelectFreeShotTargetActionView class.
/// </summary>
public class SelectFreeShotTargetActionView : ActionView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SelectFreeShotTargetActionView"/> class.
    /// </summary>
    public SelectFreeShotTargetActionView()
    {
    }

    /// <summary>
    /// Check if a free shot target can be selected.
    /// </summary>
    public override bool IsAvaliable(params object[] args)
    {
        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
        if (unit == null)
            return false;

        if (unit.Faction != UnitFaction.Faction1)
            return false;

        // Needs a conscious human whose ranged weapon has MoveCombine set.
        if (!unit.Conscious)
            return false;

        SHWeapon weapon = unit.GetRangeWeapon();

        if (weapon == null)
            return false;

        if (!weapon.MoveCombine)
            return false;

        return true;
    }

    /// <summary>
    /// Action was selected from UI. Probably we need to select target.
    /// </summary>
    public override void PerformAction(Hashtable actionData)
    {
        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();

        SHTileModel safeTile = actionData["tile"] as SHTileModel;

        ActionManager.Instance.PerformAction(new SelectFreeShotTargetAction(unit, safeTile));
    }

    /// <summary>
    /// Select item action. Selection visualization goes here.
    /// </summary>
    public override void SelectAction(params object[] args)
    {
        usableTiles.Clear();

        ArrayList gridSelection = new ArrayList();

        Grid grid = GameManager.Instance.Grid;

        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();

        //Free Shot targets tiles
        foreach (SHTileModel tile in SHModel.Instance.Grid.Tiles)
        {
            SHUnit targetUnit;
            SHDoor targetDoor;

            SHUnit.GetFreeShotTarget(tile, unit, out targetUnit, out targetDoor);
            
            if ((targetUnit == null) && (targetDoor == null))
                continue;

            GridTile gTile = GameManager.Instance.Grid.GetTile(tile.Id);
            gridSelection.Add(gTile);

            usableTiles.Add(tile);
        }

        if (gridSelection.Count > 0)
            grid.SetGroupState("selectionExtra", "selectedDeploy", gridSelection, null, false);
    }

    public override bool CanDefault() //for add items
    {
        return false;
    }

    public override bool IsImmediate() //don't clear selection 
    {
        return false;
    }
}
