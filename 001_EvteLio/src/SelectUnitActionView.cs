using System;
using System.Collections;
using System.Collections.Generic;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;

using Game;
using Game.Model;
using Game.Model.Actions;


/// <summary>
/// The SelectUnitActionView class.
/// </summary>
public class SelectUnitActionView : ActionView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SelectUnitActionView"/> class.
    /// </summary>
    public SelectUnitActionView()
    {
    }

    public override bool IsAvaliable(params object[] args)
    {
        return true;
    }

    public override void SelectAction(params object[] args)
    {
        usableTiles.Clear();

        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();

        List<SHTileModel> container = new List<SHTileModel>();

        // select player units
        AddTeammatesTiles(unit, container, usableTiles);
    }
    
    /// <summary>
    /// Action was selected from UI. Probably we need to select target.
    /// </summary>
    public override void PerformAction(Hashtable actionData)
    {
        SHTileModel tile = actionData["tile"] as SHTileModel;
        if (tile != null && !tile.IsEmpty() && tile.Unit != SHTurnController.Instance.GetCurrentUnit())
            ActionManager.Instance.PerformAction(new GarroTix.NetworkedCombatSystem.GameActions.SelectUnitAction(tile.Unit));
        else
            ActionManager.Instance.RefuseAction();
    }

    public override bool CanDefault() //for add items
    {
        return false;
    }

    public override bool IsImmediate() //don't clear selection 
    {
        return false;
    }

    public static void AddTeammatesTiles(SHUnit unit, List<SHTileModel> resTiles, ArrayList usableTiles)
    {
        // A unit already active this turn cannot switch, so no tiles are added.
        if ((unit != null) && unit.ActiveForTurn)
            return;

        foreach (SHUnit other in SHModel.Instance.GetGameAliveUnitsByPlayer(Combat.TurnController.GetCurrentPlayer()))
        {
            // The current unit is skipped; a null unit skips nothing here.
            if ((unit != null) && (other == unit))
                continue;

            // Units for which IsFree() is true are not offered.
            if (other.IsFree())
                continue;

            SHTileModel safeTile = other.SafeTile;

            // usableTiles skips duplicates; resTiles receives every tile.
            if (!usableTiles.Contains(safeTile))
                usableTiles.Add(safeTile);

            resTiles.Add(safeTile);
        }
    }

    public override void ConfirmationTileSet(SHTileModel tile)
    {
        ConfirmationTileChanged(tile, false);
    }

    /// <summary>
    /// Occurs when confirmation tile is changed for selected view.
    /// </summary>
    /// <param name="tile"></param>
    public override void ConfirmationTileChanged(SHTileModel tile)
    {
        ConfirmationTileChanged(tile, true);
    }

    private void ConfirmationTileChanged(SHTileModel tile, bool update)
    {
        SHUnit selectedUnit = SHTurnController.Instance.GetCurrentUnit();
        if (selectedUnit == null)
            return;

        if (!tile.IsEmpty())
        {
            SHUnit attackUnit = tile.Unit;

            // Friendly units other than the current one are highlighted, but only while the
            // current unit is not active this turn.
            if (!selectedUnit.ActiveForTurn && (attackUnit != selectedUnit) && !attackUnit.IsEnemy(selectedUnit))
                ViewManager.Instance.SelectHighlightUnit(attackUnit);
        }
    }
}
