/*
 * Spends a unit's action points to trigger the interactive logic of another unit. It registers an
 * OK result event on success, or an illegal-action event when AP falls short. The action stores
 * only the two unit ids, and both properties look them up in SHModel.Instance on every access, so
 * both units must exist in the model when Execute runs.
 */
using System;
using System.Runtime.Serialization;
using PS3;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class InteractAction : BaseAction
    {
        protected int unitId = -1;
        private int objectId = -1;

        protected InteractAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public InteractAction(SHUnit unit, SHUnit objectUnit)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            objectId = objectUnit.Id;
        }

        /// <summary>
        /// Unit to interact.
        /// </summary>
        public SHUnit SHUnit
        {
            get
            {
                return SHModel.Instance.GetUnit(unitId);
            }
        }

        /// <summary>
        /// Unit to use.
        /// </summary>
        public SHUnit ObjectUnit
        {
            get
            {
                return SHModel.Instance.GetUnit(objectId);
            }
        }

        public override void Execute()
        {
            SHUnit unit = SHUnit;
            SHUnit objectUnit = ObjectUnit;
            // The cost comes from the object unit's InteractiveLogic, not a fixed constant; e.g. a
            // cost of 2 against a unit holding 1 AP fails here and nothing changes.
            if (unit.AP < objectUnit.InteractiveLogic.GetCost())
            {
                Debugger.LogError("Not enough AP: " + unit.Dump() + "; Needed: " + objectUnit.InteractiveLogic.GetCost() + "; Unit has: " + unit.AP);
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }
            objectUnit.InteractiveLogic.Interact(objectUnit);
            unit.RemoveAP(objectUnit.InteractiveLogic.GetCost());
            // Runs after the interaction and the AP deduction, marking every cached line-of-sight
            // entry in AISharedData outdated against the changed state.
            Singleton<AISharedData>.Instance.FlagAsOutdatedLoSAll();
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }

        public override bool IsUndoable()
        {
            return true;
        }
    }
}
