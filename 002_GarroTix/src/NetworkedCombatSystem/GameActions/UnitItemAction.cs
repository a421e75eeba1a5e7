/*
 * Has a unit use an item from its container, keeping the unit and item ids and resolving the unit
 * at execution. Execute checks in order that the unit CanGo, has enough AP, holds the item and
 * that activation succeeds; the first failure registers one ActionIllegalEvent and returns with AP
 * untouched.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class UnitItemAction : BaseAction
    {
        #region Fields

        protected int unitId = -1;
        protected string itemId = string.Empty;
        #endregion
        #region Constructors and Destructors

        protected UnitItemAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public UnitItemAction(GameUnit unit, UnitItem item)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            this.itemId = item.Id;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Flat cost of 2 whatever the unit.
        /// </summary>
        public static int GetCost(GameUnit unit)
        {
            return 2;
        }
        #endregion

        #region Properties

        public override GameUnit Unit
        {
            get { return Combat.Model.GetUnit(unitId); }
        }

        public override void Execute()
        {

            GameUnit unit = Unit;

            if (unit.CanGo())
            {
                int cost = GetCost(unit);

                // Equal AP is enough: a unit with 2 AP passes and ends at 0, one with 1 AP is
                // refused.
                if (cost > unit.AP)
                {
                    Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                    return;
                }

                UnitItem uWI = unit.Container.GetObject(itemId);

                if (uWI == null)
                {
                    Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                    return;
                }

                object res;
                // Activate is handed the resolver's result-event list along with the null
                // argument.
                bool result = uWI.Activate(null, out res,resultEvents);

                if (!result)
                {
                    Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                    return;
                }

                // AP is charged only after a successful activation.
                unit.RemoveAP(cost);

            }
            else
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
            }
        }
        #endregion

    }
}
