/*
 * Shows the cost badge and hint text for a tile under the pointer, chosen by TileInfoMode. Place
 * shows its cost as is, while the other modes split it with ViewHelper.GetSplitCost. The attack
 * modes also show the weapon's hit chance as a localized hint. Clear removes this view's earlier
 * output at the start of each update and when the component is disabled.
 */
using Game.Model;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

using EvteLio.SpaceHulk.GUI;

using UnityEngine;

public class TileInfoView : MonoBehaviour
{
    public enum TileInfoMode
    {
        Move,
        Enemy,
        DestroyDoor,
        Flame,
        Place
    }

    /// <summary>
    /// Each call first clears this tile's earlier badge and hint, so only the latest mode shows. A
    /// non-weapon item in Enemy, DestroyDoor or Flame mode leaves the tile cleared.
    /// </summary>
    public void UpdateDisplay(SHUnit unit, SHTileModel tileModel, SHUnitItem item, TileInfoMode mode, int cost)
    {
        //update gui
        int ap, cp;
        Clear();

        // A shot at a tile with no unit on it goes at its door (SHWeapon): the chance shown is the door's.
        if (mode == TileInfoMode.Enemy && tileModel.IsEmpty() && tileModel.HasDoor() && item is SHWeapon)
        {
            mode = TileInfoMode.DestroyDoor;
            cost = ((SHWeapon)item).ApCost;
        }

        if (mode == TileInfoMode.Move)
        {
            // Move costs are split into action and command points for the badge, while
            // IndicateCost gets the whole cost.
            ViewHelper.GetSplitCost(unit, cost, out ap, out cp);

            IngameGUIManager.Instance.IndicateCost(cost);
            GUIFromWorldspaceCost movable = GUIFromWorldspace.InstatiateCost(this.transform);
            movable.ActionPoints = ap;
            movable.CommandPoints = cp;
        }
        else if (mode == TileInfoMode.Place)
        {
            IngameGUIManager.Instance.IndicateCost(cost);
            GUIFromWorldspaceCost movable = GUIFromWorldspace.InstatiateCost(this.transform);
            // Placement shows its whole cost as action points and none as command points.
            movable.ActionPoints = cost;
            movable.CommandPoints = 0;
        }
        else if (mode == TileInfoMode.Enemy)
        {
            SHWeapon weapon = item as SHWeapon;
            if (weapon == null) return;

            bool servoSkullPresent = false;
            // A tile holding an object unit with servo skull logic is costed with
            // AttackObjectAction.GetAP instead of the weapon's cost, and the flag is passed on to
            // GetPercentHit.
            if (tileModel.ObjectUnit != null && tileModel.ObjectUnit.ServoSkullLogic != null)
            {
                servoSkullPresent = true;
                ViewHelper.GetSplitCost(unit, AttackObjectAction.GetAP(unit), out ap, out cp);
                IngameGUIManager.Instance.IndicateCost(AttackObjectAction.GetAP(unit));
            }
            else
            {
                ViewHelper.GetSplitCost(unit, weapon.ApCost, out ap, out cp);
                IngameGUIManager.Instance.IndicateCost(weapon.ApCost);
            }
            int percentHit = weapon.GetPercentHit(tileModel, false, servoSkullPresent);

            // GetPercentHit returns -1 when no chance applies; the hint is then emptied instead of
            // showing a number.
            if (percentHit != -1)
            {
                IngameGUIManager.Instance.DisplayIngameHintText(string.Format(Localizer.GetText("GAME_TEXT_TILEINFO_PROTOHITENEMY"), percentHit.ToString()));
            }
            else
            {
                IngameGUIManager.Instance.DisplayIngameHintText(string.Empty);
            }

            GUIFromWorldspaceCost movable = GUIFromWorldspace.InstatiateCost(this.transform);
            movable.ActionPoints = ap;
            movable.CommandPoints = cp;
        }
        else if (mode == TileInfoMode.DestroyDoor)
        {
            SHWeapon weapon = item as SHWeapon;
            if (weapon == null) return;

            ViewHelper.GetSplitCost(unit, weapon.ApCost, out ap, out cp);

            IngameGUIManager.Instance.IndicateCost(cost);
            GUIFromWorldspaceCost movable = GUIFromWorldspace.InstatiateCost(this.transform);
            movable.ActionPoints = ap;
            movable.CommandPoints = cp;

            // Door shots use a different hint text key from the Enemy and Flame modes.
            int percentHit = weapon.GetPercentHit(tileModel, true);
            if (percentHit != -1)
            {
                IngameGUIManager.Instance.DisplayIngameHintText(string.Format(Localizer.GetText("GAME_TEXT_TILEINFO_PROTOHIT"), percentHit.ToString()));
            }
            else
            {
                IngameGUIManager.Instance.DisplayIngameHintText(string.Empty);
            }
        }
        else if (mode == TileInfoMode.Flame)
        {
            // Only Faction1 units get a flame badge and hint; for other units the tile stays
            // cleared.
            if (unit.Faction == UnitFaction.Faction1)
            {
                SHWeapon weapon = item as SHWeapon;
                if (weapon == null) return;

                ViewHelper.GetSplitCost(unit, weapon.ApCost, out ap, out cp);

                // The highlighted cost is the passed cost, while the badge splits weapon.ApCost.
                IngameGUIManager.Instance.IndicateCost(cost);
                GUIFromWorldspaceCost movable = GUIFromWorldspace.InstatiateCost(this.transform);
                movable.ActionPoints = ap;
                movable.CommandPoints = cp;

                int percentHit = weapon.GetPercentHit(tileModel);

                if (percentHit != -1)
                {
                    IngameGUIManager.Instance.DisplayIngameHintText(string.Format(Localizer.GetText("GAME_TEXT_TILEINFO_PROTOHITENEMY"), percentHit.ToString()));
                }
                else
                {
                    IngameGUIManager.Instance.DisplayIngameHintText(string.Empty);
                }
            }
        }
        else
        {
            return;
        }
    }

    void OnDisable()
    {
        Clear();
    }

    /// <summary>
    /// The cost badge and hint of the tile shown before go when another tile is shown or the view
    /// is hidden.
    /// </summary>
    void Clear()
    {
        // Without an IngameGUIManager instance nothing is removed. Otherwise only badges whose
        // WorldSpacePosition is this transform are removed, and badges of other tiles stay.
        if (IngameGUIManager.Instance == null)
            return;
        foreach (GUIFromWorldspaceCost badge in IngameGUIManager.Instance.BottomLeftAnchor.GetComponentsInChildren<GUIFromWorldspaceCost>())
            if (badge.WorldSpacePosition == transform)
                badge.Remove();
        IngameGUIManager.Instance.DisplayIngameHintText(string.Empty);
    }
}
