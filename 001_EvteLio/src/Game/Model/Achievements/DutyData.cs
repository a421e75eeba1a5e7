/*
 * Achievement state counting ExitedMarines, zero on a new instance; the protected constructor only
 * forwards serialization info to AchievementData.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Model.Achievements
{
    [Serializable]
    public class DutyData : AchievementData
    {
        protected DutyData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public DutyData()
        {
            ExitedMarines = 0;
        }

        public int ExitedMarines { set; get; }
    }
}
