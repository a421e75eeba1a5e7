/*
 * Lets a Faction1 librarian pick a target tile for MurderousHurricaneAction. GetAvailableTiles
 * scans the box range around the unit's tile, and the attack type decides which tiles are kept.
 * SelectAction stores that type from args[0] in a field, and PerformAction and the confirmation
 * handler read it later, so SelectAction must run before them. IsAvaliable reads args[0] into its
 * own local and leaves the field unchanged.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using EvteLio.SpaceHulk.GUI;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



// super power of librarian - kill all units around
public class MurderousHurricaneActionView : ActionView
{
    /// <summary>
    /// Set only in SelectAction; until then it keeps the enum's default value.
    /// </summary>
    PsychicAttackType attackType;

    public MurderousHurricaneActionView()
    {
    }

    List<SHTileModel> GetAvailableTiles(SHUnit unit, PsychicAttackType attack)
    {
        List<SHTileModel> resTiles = new List<SHTileModel>();

        ArrayList tiles = SHModel.Instance.GetTilesInBoxRange(unit.SafeTile, MurderousHurricaneAction.AttackRange);
        foreach (SHTileModel tile in tiles)
        {
            // Tiles that are not game tiles are skipped for every attack type.
            if (!tile.IsGame)
                continue;

            // An Area attack keeps only tiles that hold an enemy unit other than a Broodlord. Any
            // other type keeps empty tiles and tiles whose unit is not Faction1.
            if (attack == PsychicAttackType.Area)
            {
                if (tile.IsEmpty())
                {
                    continue;
                }

                SHUnit targetUnit = tile.Unit;
                if (!targetUnit.IsEnemy(unit))
                {
                    continue;
                }

                if (targetUnit.ClassID == UnitClassID.Broodlord)
                {
                    continue;
                }
            }
            else
            {
                if (!tile.IsEmpty())
                {
                    if (tile.Unit.Faction == UnitFaction.Faction1)
                    {
                        continue;
                    }
                }
            }

            resTiles.Add(tile);
        }

        return resTiles;
    }

    #region ActionView implementation
    public override bool IsAvaliable(params object[] args)
    {
        // args[0] must exist and hold a value that converts to int; it is cast through int to the
        // enum.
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

        if (unit.PsiPoints < MurderousHurricaneAction.PsiCost)
            return false;

        // The checks are cheap first; the range scan runs last and fails when no tile qualifies.
        List<SHTileModel> tiles = GetAvailableTiles(unit, attackType);
        if (tiles.Count == 0)
            return false;

        return true;
    }

    public override void PerformAction(Hashtable actionData)
    {
        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
        SHTileModel targetTile = actionData["tile"] as SHTileModel;

        // The attack type comes from the field set in SelectAction, not from actionData.
        ActionManager.Instance.PerformAction(new MurderousHurricaneAction(unit, targetTile, attackType));
    }

    public override void SelectAction(params object[] args)
    {
        usableTiles.Clear();
        attackType = (PsychicAttackType)(int)args[0];

        SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
        List<SHTileModel> tiles = GetAvailableTiles(unit, attackType);

        foreach (SHTileModel tile in tiles)
        {
            usableTiles.Add(tile);
        }

        if (tiles.Count > 0)
            ViewManager.Instance.SelectBattleTiles(unit, tiles);
    }

    public override bool CanDefault()
    {
        return false;
    }

    public override bool IsImmediate()
    {
        return false;
    }

    public override bool CompareArguments(object[] args1, object[] args2)
    {
        // Empty argument arrays never match, even when both are empty.
        if (args1.Length == 0 || args2.Length == 0)
            return false;
        PsychicAttackType type1 = (PsychicAttackType)(int)args1[0];
        PsychicAttackType type2 = (PsychicAttackType)(int)args2[0];
        return type1 == type2;
    }

    public override void ConfirmationTileSet(SHTileModel tile)
    {
        ConfirmationTileChanged(tile, false);
    }

    public override void ConfirmationTileChanged(SHTileModel tile)
    {
        ConfirmationTileChanged(tile, true);
    }

    void ConfirmationTileChanged(SHTileModel tile, bool update)
    {
        if (update)
            AudioHandler.Instance.PlayAudio(GUIAudio.Instance.MovementSelect, GameManager.Instance.Grid.GetTile(tile.Id).GetObjectPosition());

        ViewManager.Instance.SelectConfirmationTile(tile, ViewManager.Instance.moveTileSelectorMat);

        // Only an Area attack forwards the usable tiles and the hovered tile to the subview.
        if (attackType == PsychicAttackType.Area)
        {

            MurderousHurricaneEventSubview subview = EventManager.Instance.GetSubview<MurderousHurricaneEventSubview>();
            subview.ConfirmationTileChanged(null, usableTiles, tile);
        }
    }

    public override void CancelAction()
    {
        // Clears the psi area range from the view.
        ViewManager.Instance.ClearPsiAreaRange();
    }
    #endregion
}
