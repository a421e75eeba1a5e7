using System;
using System.Collections;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;


/// <summary>
/// The ReloadActionView class.
/// </summary>
public class ReloadActionView : ActionView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ReloadActionView"/> class.
    /// </summary>
    public ReloadActionView()
    {
    }

    /// <summary>
    /// Check if the range weapon can be reloaded.
    /// </summary>
    public override bool IsAvaliable(params object[] args)
    {
        // Assumes a current unit exists; a null result here would throw.
        SHUnit unit = Combat.TurnController.GetCurrentUnit() as SHUnit;
        SHWeapon weapon = unit.GetRangeWeapon();

        if ((weapon == null) || !weapon.CanReload())
            return false;

        // Reloading needs at least ReloadCost AP left.
        if (unit.AP < weapon.ReloadCost)
            return false;

        return true;
    }

    public override void SelectAction(params object[] args)
    {
    }

    private void SelectTiles()
    {
    }

    /// <summary>
    /// Action was selected from UI. Probably we need to select target.
    /// </summary>
    public override void PerformAction(Hashtable actionData)
    {
        SHUnit unit = Combat.TurnController.GetCurrentUnit() as SHUnit;
        SHWeapon weapon = unit.GetRangeWeapon();

        ActionManager.Instance.PerformAction(new ReloadAction(unit, weapon));
    }

    public override bool CanDefault() //for add items
    {
        return false;
    }

    public override bool IsImmediate() //don't clear selection 
    {
        return true;
    }
}
