/*
 * Lets a Faction1 Librarian aim the psychic storm power at tiles within the attack range.
 * GetAvailableTiles decides the targets by attack type. IsAvaliable and SelectAction both call it
 * with the type passed as the first argument, and SelectAction also stores that type in
 * attackType, which PerformAction and the confirmation handlers read later. Confirmation
 * highlights the tile with the move selector, and for the area attack it also passes the usable
 * tiles to the psychic storm event subview.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;

using EvteLio.SpaceHulk.GUI;

using Game;
using Game.Model.Actions;


/// <summary>
/// The PsychicStormActionView class.
/// </summary>
public class PsychicStormActionView : ActionView
{
    /// <summary>
    /// Set only by SelectAction. PerformAction sends it along with the target tile, so SelectAction
    /// must run first.
    /// </summary>
    PsychicAttackType attackType;


    /// <summary>
    /// Initializes a new instance of the <see cref="PsychicStormActionView"/> class.
    /// </summary>
    public PsychicStormActionView()
    {
    }

    /// <summary>
    /// Scans the box range around the unit's tile and keeps only game tiles. A concentrated attack
    /// needs an enemy unit on the tile that is not a Broodlord. Any other attack type takes empty
    /// tiles and tiles whose unit is not Faction1.
    /// </summary>
    private List<SHTileModel> GetAvailableTiles(SHUnit unit, PsychicAttackType attack)
    {
        List<SHTileModel> result = new List<SHTileModel>();

        ArrayList coll = SHModel.Instance.GetTilesInBoxRange(unit.SafeTile, PsychicStormAction.AttackRange);

        foreach (SHTileModel tile in coll)
        {
            if (!tile.IsGame)
                continue;

            if (attack == PsychicAttackType.Concentrated)
            {
                if (tile.IsEmpty())
                    continue;

                SHUnit targetUnit = tile.Unit;

                if (!targetUnit.IsEnemy(unit))
                    continue;

                if (targetUnit.ClassID == UnitClassID.Broodlord)
                    continue;
            }
            else
            {
                if (!tile.IsEmpty())
                {
                    if (tile.Unit.Faction == UnitFaction.Faction1)
                        continue;
                }
            }

            result.Add(tile);
        }
        return result;
    }

    /// <summary>
    /// Check if psychic storm can be used.
    /// </summary>
    public override bool IsAvaliable(params object[] args)
    {
        // args[0] is cast through int to the attack type. It is a local here and does not change
        // the attackType field.
        PsychicAttackType attackType = (PsychicAttackType)(int)args[0];

        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
        if (unit == null)
            return false;

        if (unit.Faction != UnitFaction.Faction1)
            return false;

        if (unit.ClassID != UnitClassID.Librarian)
            return false;

        if (unit.PsiPowerUsed)
            return false;

        if (unit.PsiPoints < PsychicStormAction.PsiCost)
            return false;

        // Unavailable when no tile qualifies, for example a concentrated attack with no enemy in
        // range.
        if (GetAvailableTiles(unit, attackType).Count == 0)
            return false;

        return true;
    }


    /// <summary>
    /// Action was selected from UI. Probably we need to select target.
    /// </summary>
    public override void PerformAction(Hashtable actionData)
    {
        UnityEngine.Debug.Log("------>PsychiStormActionView::PerformAction");

        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();

        SHTileModel safeTile = actionData["tile"] as SHTileModel;

        ActionManager.Instance.PerformAction(new PsychicStormAction(unit, safeTile, attackType));

        UnityEngine.Debug.Log("<------PsychiStormActionView::PerformAction");
    }

    /// <summary>
    /// Select item action. Selection visualization goes here.
    /// </summary>
    public override void SelectAction(params object[] args)
    {
        // usableTiles is rebuilt from scratch for the new attack type.
        usableTiles.Clear();

        attackType = (PsychicAttackType)(int)args[0];

        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();

        List<SHTileModel> tiles = GetAvailableTiles(unit, attackType);

        foreach (SHTileModel tile in tiles)
            usableTiles.Add(tile);

        // Battle tile highlighting is requested only when there is at least one target.
        if (tiles.Count > 0)
            ViewManager.Instance.SelectBattleTiles(unit, tiles);
    }

    public override bool CanDefault() //for add items
    {
        return false;
    }

    public override bool IsImmediate() //don't clear selection 
    {
        return false;
    }

    public override bool CompareArguments(object[] args1, object[] args2)
    {
        // Arguments differ if either array is empty. Otherwise only the attack types in the first
        // slot are compared, so the same type counts as the same arguments.
        if (args1.Length == 0 || args2.Length == 0) return false;

        PsychicAttackType _a1 = (PsychicAttackType)(int)args1[0];
        PsychicAttackType _a2 = (PsychicAttackType)(int)args2[0];

        return _a1 == _a2;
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

    /// <summary>
    /// Shared by ConfirmationTileSet and ConfirmationTileChanged; only a change plays the selection
    /// sound.
    /// </summary>
    private void ConfirmationTileChanged(SHTileModel tile, bool update)
    {
        if (update)
        {
            AudioHandler.Instance.PlayAudio(GUIAudio.Instance.MovementSelect, GameManager.Instance.Grid.GetTile(tile.Id).GetObjectPosition());
        }

        ViewManager.Instance.SelectConfirmationTile(tile, ViewManager.Instance.moveTileSelectorMat);

        // Only the area attack forwards the usable tiles and the chosen tile to the event subview.
        if (attackType == PsychicAttackType.Area)
        {
            ActivateItemEventSubview subview = EventManager.Instance.GetSubview<PsychicStormEventSubview>();

            subview.ConfirmationTileChanged(null, usableTiles, tile);
        }
    }


    /// <summary>
    /// Occurs when current action was cancelled.
    /// </summary>
    public override void CancelAction()
    {
        // Cancelling clears the psi area range held by ViewManager.
        ViewManager.Instance.ClearPsiAreaRange();
    }
}
