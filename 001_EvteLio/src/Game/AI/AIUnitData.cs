/*
 * Holds per-unit AI bookkeeping: the unit, its group, its state and two reveal flags. A new
 * instance starts Disabled with no group. Order is read through the group, so a group must be
 * assigned before Order is used. Serialization goes through SerializationHelper.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.AI
{
    [Serializable]
    public class AIUnitData : ISerializable
    {
        private SHUnit unit;
        private AIGroup group;
        private AIUnitState state;
        private bool reveal;
        private bool revealBroodlord;

        protected AIUnitData(SerializationInfo info, StreamingContext context)
        {
            GarroTix.NetworkedCombatSystem.SerializationHelper.Deserialize(this, info, context);
        }

        public AIUnitData(SHUnit unit)
        {
            this.unit = unit;
            State = AIUnitState.Disabled;
            Group = null;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GarroTix.NetworkedCombatSystem.SerializationHelper.Serialize(this, info, context);
        }

        public AIGroup Group { get { return group; } set { group = value; } }

        public bool Reveal { get { return reveal; } set { reveal = value; } }

        public bool RevealBroodlord { get { return revealBroodlord; } set { revealBroodlord = value; } }

        public AIUnitState State { get { return state; } set { state = value; } }

        /// <summary>
        /// Read-only; the unit is fixed at construction.
        /// </summary>
        public SHUnit Unit { get { return unit; } }

        /// <summary>
        /// An ungrouped unit logs an error with the unit's dump and yields 0 rather than throwing.
        /// </summary>
        public int Order
        {
            get
            {
                if(Group == null)
                {
                    Debugger.LogError("Trying to read Order of ungrupped unit: " + unit.Dump());
                    return 0;
                }
                return Group.Order;
            }
        }
    }
}
