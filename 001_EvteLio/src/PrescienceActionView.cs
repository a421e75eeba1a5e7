using System;
using System.Collections;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;

using Game.Model;


/// <summary>
/// Class represents the prescience psychic power action.
/// </summary>
public class PrescienceActionView : ActionView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PrescienceActionView"/> class.
    /// </summary>
    public PrescienceActionView()
    {
    }

    /// <summary>
    /// Check if prescience can be used.
    /// </summary>
    public override bool IsAvaliable(params object[] args)
    {
        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
        if (unit == null)
            return false;

        if (unit.Faction != UnitFaction.Faction1)
            return false;

        if (unit.ClassID != UnitClassID.Librarian)
            return false;

        // Not offered while CP is already at its maximum.
        if (SHModel.Instance.CP == SHModel.Instance.GetMaxCP())
            return false;

        if (unit.PsiPowerUsed)
            return false;

        // A power already used or too few psi points for PrescienceAction.PsiCost hide the action.
        if (unit.PsiPoints < PrescienceAction.PsiCost)
            return false;

        return true;
    }

    /// <summary>
    /// Action was selected from UI. Probably we need to select target.
    /// </summary>
    public override void PerformAction(Hashtable actionData)
    {
        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();

        ActionManager.Instance.PerformAction(new PrescienceAction(unit));
    }

    
    /// <summary>
    /// Select item action. Selection visualization goes here.
    /// </summary>
    public override void SelectAction(params object[] args)
    {
    }

    public override bool CanDefault() //for add items
    {
        return false;
    }

    /// <summary>
    /// Runs as soon as it is chosen, with no target to pick.
    /// </summary>
    public override bool IsImmediate() //don't clear selection 
    {
        return true;
    }
}
