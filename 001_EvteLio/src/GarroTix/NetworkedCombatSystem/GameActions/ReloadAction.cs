/*
 * Reloads one of a unit's weapons, found by its item id. A cheat reload calls Reload(true) with no
 * check and no AP cost. A normal reload needs CanReload and enough AP, then calls Reload(false)
 * and removes ReloadCost AP.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Reloads the weapon for its ReloadCost in AP; a cheat reload refills it fully for free.
    /// </summary>
    [Serializable]
    public class ReloadAction : BaseAction
    {
        protected int unitId = -1;
        protected string weaponId;

        protected ReloadAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ReloadAction(SHUnit unit, SHWeapon weapon)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            weaponId = weapon.Id;
        }

        /// <summary>
        /// Set by the caller after construction. Execute reads it before any other check, so a
        /// cheat reload skips the CanReload and AP tests.
        /// </summary>
        public bool Cheat { get; set; }

        public override GameUnit Unit
        {
            get { return GameModel.Instance.GetUnit(unitId); }
        }

        public override void Execute()
        {
            SHUnit unit = Unit as SHUnit;
            SHWeapon weapon = unit.GetItem(weaponId) as SHWeapon;

            if (Cheat)
            {
                weapon.Reload(true);
                Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
                return;
            }

            // AP equal to the cost is enough: 1 AP against a cost of 1 passes and leaves the unit
            // at 0. A failed check registers ActionIllegalEvent and changes neither the weapon nor
            // the AP.
            if (!weapon.CanReload() || unit.AP < weapon.ReloadCost)
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            // The reload and the AP removal happen only after both checks have passed.
            weapon.Reload(false);
            unit.RemoveAP(weapon.ReloadCost);
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }
    }
}
