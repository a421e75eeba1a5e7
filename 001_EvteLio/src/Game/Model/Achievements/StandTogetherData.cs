/*
 * Achievement state with an ExitedMarines count starting at zero and an ExitedFast flag starting
 * false; the protected constructor only forwards serialization info to AchievementData.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Model.Achievements
{
    [Serializable]
    public class StandTogetherData : AchievementData
    {
        protected StandTogetherData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public StandTogetherData()
        {
            ExitedMarines = 0;
            ExitedFast = false;
        }

        public int ExitedMarines { set; get; }

        public bool ExitedFast { set; get; }
    }
}
