/*
 * Achievement state holding a KilledGenestealers counter that starts at zero; the protected
 * constructor only forwards serialization info to AchievementData.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Model.Achievements
{
    [Serializable]
    public class KilledGSData : AchievementData
    {
        protected KilledGSData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
        public KilledGSData()
        {
            KilledGenestealers = 0;
        }

        public int KilledGenestealers { set; get; }
    }
}
