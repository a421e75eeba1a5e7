/*
 * Identifies the unit by id and the weapon by its item id. Execute resolves the weapon through the
 * unit and checks it and the AP. It then clears the jam, charges APCost, notifies the
 * achievements, logs a localized message naming the unit and registers an UnjamEvent.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model;
using Game.Model.Achievements;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Clears the jam of the unit's weapon for 1 AP.
    /// </summary>
    [Serializable]
    public class UnjamAction : BaseAction
    {
        public static readonly int APCost = 1;

        protected int unitId = -1;
        protected string weaponId;

        protected UnjamAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public UnjamAction(SHUnit unit, SHWeapon weapon)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            weaponId = weapon.Id;
        }

        /// <summary>
        /// Resolved through GameModel rather than SHModel; Execute casts the result to SHUnit.
        /// </summary>
        public override GameUnit Unit
        {
            get { return GameModel.Instance.GetUnit(unitId); }
        }

        public override void Execute()
        {
            SHUnit unit = Unit as SHUnit;
            SHWeapon weapon = unit.GetItem(weaponId) as SHWeapon;

            // A weapon that is not jammed, or fewer AP than APCost (1), registers an illegal
            // action and leaves both the weapon and the AP untouched.
            if (!weapon.Jammed || unit.AP < APCost)
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            weapon.Jammed = false;
            unit.RemoveAP(APCost);
            AchievementsHelper.SendUnjamMessage(weapon);
            SHModel.Instance.GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHWEAPON_ROLLDICE_XUNJAMS"), unit.LocalizedName));
            Combat.ActionResolver.RegisterResultEvent(new UnjamEvent(unit, weapon));
        }
    }
}
