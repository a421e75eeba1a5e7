/*
 * Records the reviving unit and its target by id. Execute resolves both through SHModel, checks
 * the AP and the target's state, then spends the AP, revives the target and reports the result to
 * the action resolver.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// A unit brings round an unconscious teammate for one AP; the teammate skips its next turn.
    /// </summary>
    [Serializable]
    public class UnitReviveAction : BaseAction
    {
        private int unitId = -1;
        private int targetId = -1;

        protected UnitReviveAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public UnitReviveAction(SHUnit unit, SHUnit target)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            targetId = target.Id;
        }

        public override void Execute()
        {
            SHUnit unit = SHModel.Instance.GetUnit(unitId);
            SHUnit target = SHModel.Instance.GetUnit(targetId);
            // If the unit has no AP left or the target is not unconscious, the action is illegal
            // and neither unit is changed.
            if (unit.AP < 1 || !target.Unconscious)
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }
            unit.RemoveAP(1);
            target.Revive(true);
            Combat.ActionResolver.RegisterResultEvent(new UnitRevivedEvent(target));
        }
    }
}
