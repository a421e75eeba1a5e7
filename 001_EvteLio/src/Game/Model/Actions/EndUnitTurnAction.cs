/*
 * Serializable action that ends one unit's turn; only the unit id is stored, and Execute looks the
 * unit up in the shared model before deactivating it.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Model.Actions
{
    [Serializable]
    public class EndUnitTurnAction : BaseAction, IAction
    {
        private int unitId;

        protected EndUnitTurnAction(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The owner comes from the turn controller's current player at construction, not from the
        /// unit itself.
        /// </summary>
        public EndUnitTurnAction(int unitId) : base(SHTurnController.Instance.GetCurrentPlayer().Id)
        {
            this.unitId = unitId;
        }

        #region IAction implementation
        public override void Execute()
        {
            SHModel.Instance.GetUnit(unitId).DeactivateForTurn();
        }

        #endregion
    }
}
