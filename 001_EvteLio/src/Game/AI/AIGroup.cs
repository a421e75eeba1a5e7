/*
 * Tracks the smallest marine distance reported for one AI group and uses it as the group's
 * ordering key. The distance starts at int.MaxValue and can only shrink through UpdateMinDistance.
 * Serialization in both directions is delegated to SerializationHelper.
 */
using System;
using System.Runtime.Serialization;

namespace Game.AI
{
    [Serializable]
    public class AIGroup : ISerializable
    {
        private int minDistanceToMarine = int.MaxValue;

        protected AIGroup(SerializationInfo info, StreamingContext context)
        {
            GarroTix.NetworkedCombatSystem.SerializationHelper.Deserialize(this, info, context);
        }

        public AIGroup(int id)
        {
            Id = id;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GarroTix.NetworkedCombatSystem.SerializationHelper.Serialize(this, info, context);
        }

        public int Id { get; private set; }

        public int MinDistanceToMarine { get { return minDistanceToMarine; } }

        /// <summary>
        /// Same value as MinDistanceToMarine, so a closer group has a lower Order.
        /// </summary>
        public int Order
        {
            get
            {
                return minDistanceToMarine;
            }
        }

        /// <summary>
        /// Example: reports of 8, 5 and 9 leave the minimum at 5.
        /// </summary>
        public void UpdateMinDistance(int dist)
        {
            if(dist < minDistanceToMarine)
                minDistanceToMarine = dist;
        }

        public override string ToString()
        {
            return String.Format("Id: {0}; Ord: {1}; Dst: {2}", Id, Order, MinDistanceToMarine);
        }
    }
}
