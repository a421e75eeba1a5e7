/*
 * Achievement state with a single KilledGenestealers counter, zero when new; the protected
 * constructor only forwards serialization info to AchievementData.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Model.Achievements
{
    [Serializable]
    public class RedThirstData : AchievementData
    {
        protected RedThirstData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public RedThirstData()
        {
            KilledGenestealers = 0;
        }

        public int KilledGenestealers { set; get; }
    }
}
