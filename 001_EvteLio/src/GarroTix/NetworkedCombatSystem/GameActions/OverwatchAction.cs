/*
 * Puts a unit into overwatch, passing the guard flag through to SetOverwatch, then deducts APCost
 * (2) AP and registers an OK result event. Each time Unit is read, the unit is looked up by its
 * stored id in GameModel.Instance; Execute then casts it to SHUnit.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class OverwatchAction : BaseAction
    {
        public static readonly int APCost = 2;

        protected int unitId = -1;
        protected bool guard = false;

        protected OverwatchAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public OverwatchAction(SHUnit unit, bool guard)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            this.guard = guard;
        }

        public override GameUnit Unit
        {
            get
            {
                return GameModel.Instance.GetUnit(unitId);
            }
        }

        public override void Execute()
        {
            SHUnit unit = Unit as SHUnit;
            unit.SetOverwatch(guard);
            unit.RemoveAP(APCost);
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }

        public override bool IsUndoable()
        {
            return true;
        }
    }
}
