/*
 * Lets a Faction1 unit with AP hand its object item to the friendly unit on the tile it faces, as
 * an immediate action. GetRecepient checks the facing tile and is called again in PerformAction.
 * That call reads the kit and recipient as they are at that moment.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using EvteLio.SpaceHulk.GUI;

using System.Collections;

using UnityEngine;

public class PassObjectActionView : ActionView
{
    public PassObjectActionView()
    {
    }

    SHUnit GetRecepient( SHUnit unit)
    {
        // A recipient must be on the facing tile, which must exist, be occupied and hold a unit
        // that is not an enemy.
        SHTileModel tile = unit.GetFacingTile();
        if (tile == null)
            return null;

        if ( tile.IsEmpty() )
            return null;

        if (tile.Unit.IsEnemy(unit))
            return null;

        return tile.Unit;
    }

    #region ActionView implementation
    public override bool IsAvaliable(params object[] args)
    {
        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        if (unit == null || unit.AP < 1)
            return false;

        if (unit.Faction != UnitFaction.Faction1)
            return false;

        SHKit kit = unit.GetUnitObjectItem();
        if (kit != null)
        {
            // The recipient is looked up only when the unit carries an object item.
            SHUnit recepient = GetRecepient(unit);
            if (recepient == null)
                return false;

            // A recipient that already holds an object cannot take another.
            if (recepient.HasObject())
                return false;

            return true;
        }
 
        return false;
    }

    public override void PerformAction(Hashtable actionData)
    {
        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        SHKit kit = unit.GetUnitObjectItem();
        SHUnit recepient = GetRecepient(unit);

        // Kit and recipient are looked up again here instead of being kept from IsAvaliable.
        ActionManager.Instance.PerformAction(new PassObjectAction(unit, recepient, kit));
    }

    public override void SelectAction(params object[] args)
    {
        // nothing
    }

    public override bool CanDefault()
    {
        return false;
    }

    public override bool IsImmediate()
    {
        return true;
    }
    #endregion
}
