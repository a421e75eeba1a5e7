/*
 * Offers overwatch to the current unit and performs it at once, with no tile selection.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using GarroTix.Core;
using System.Collections;
using System;

using UnityEngine;

public class OverwatchActionView : ActionView
{
    public OverwatchActionView()
    {
    }

    #region ActionView implementation
    public override bool IsAvaliable(params object[] args)
    {
        // Expects a current unit of type SHUnit; it is dereferenced straight away.
        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        if (unit.AP < OverwatchAction.APCost)
            return false;

        if (unit.OverwatchMode)
            return false;

        SHWeapon weapon = unit.GetOverwatchWeapon();
        // The overwatch weapon must exist, have a range other than 1, allow overwatch, not be
        // jammed and be loaded.
        if (weapon == null || weapon.Range == 1 || !weapon.Overwatch || weapon.Jammed || !weapon.IsLoaded())
            return false;

        return true;
    }

    public override void SelectAction(params object[] args)
    {
        // nothing
    }

    void SelectTiles()
    {
    }

    public override void PerformAction(Hashtable actionData)
    {
        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        ActionManager.Instance.PerformAction(new OverwatchAction(unit, false));
    }

    public override bool CanDefault()
    {
        return false;
    }

    public override bool IsImmediate()
    {
        // Being immediate goes with the empty SelectAction: there is nothing to pick before
        // PerformAction.
        return true;
    }
    #endregion
}
