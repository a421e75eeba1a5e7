/*
 * Achievement state holding a CleansedRooms counter that starts at zero; the protected constructor
 * only forwards serialization info to AchievementData.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Model.Achievements
{
    [Serializable]
    public class PurgingFlameData : AchievementData
    {
        protected PurgingFlameData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public PurgingFlameData()
        {
            CleansedRooms = 0;
        }

        public int CleansedRooms { set; get; }
    }
}
