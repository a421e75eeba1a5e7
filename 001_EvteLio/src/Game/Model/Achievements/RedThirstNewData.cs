/*
 * Keeps a per-unit kill count keyed by SHUnit.Id and reports whether any unit has reached three.
 * SerializationHelper writes and reads the dictionary under the key "killedCounts", on top of the
 * base class data, so both sides must use the same key.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Model.Achievements
{
    [Serializable]
    public class RedThirstNewData : AchievementData
    {
        [GarroTix.NetworkedCombatSystem.CustomSerializedAttribute]
        protected Dictionary<int, int> killedCounts;

        protected RedThirstNewData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            killedCounts = GarroTix.NetworkedCombatSystem.SerializationHelper.DeserializeDictionary<int, int>(info, "killedCounts");
        }

        public RedThirstNewData()
        {
            killedCounts = new Dictionary<int, int>();
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            GarroTix.NetworkedCombatSystem.SerializationHelper.SerializeDictionary<int, int>(info, "killedCounts", killedCounts);
        }

        public void ResetKilledCounts()
        {
            killedCounts.Clear();
        }

        /// <summary>
        /// Adds to the current count, treating a missing id as zero. Example: a unit with 2 plus a
        /// count of 1 stores 3.
        /// </summary>
        public void AddKilledGenestealers(SHUnit spaceMarine, int count)
        {
            int curr = GetKilledGenestealersCount(spaceMarine);
            curr += count;
            killedCounts[spaceMarine.Id] = curr;
        }

        public int GetKilledGenestealersCount(SHUnit spaceMarine)
        {
            int res;
            if(killedCounts.TryGetValue(spaceMarine.Id, out res))
                return res;
            return 0;
        }

        /// <summary>
        /// True as soon as any stored count is at least 3; an empty dictionary gives false.
        /// </summary>
        public bool CheckSpaceMarineKilled3Genestealers()
        {
            foreach(int count in killedCounts.Values)
                if(count >= 3)
                    return true;
            return false;
        }
    }
}
