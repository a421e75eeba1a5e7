/*
 * Stores only the unit's ID and owner; Unit looks the unit up in the game model on each read, and
 * Execute queues the selection with the turn controller rather than selecting at once.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Makes the unit the current one; the turn controller selects it after the action.
    /// </summary>
    [Serializable]
    public class SelectUnitAction : BaseAction
    {
        protected int unitId = -1;

        protected SelectUnitAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The action is sent for the unit's owner, not for the current player.
        /// </summary>
        public SelectUnitAction(SHUnit unit)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
        }

        public override GameUnit Unit
        {
            get { return GameModel.Instance.GetUnit(unitId); }
        }

        public override void Execute()
        {
            SHTurnController.Instance.SelectUnitQueued(Unit);
        }
    }
}
