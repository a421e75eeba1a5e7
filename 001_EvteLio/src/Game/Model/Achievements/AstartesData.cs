/*
 * Achievement state with one CPUsed flag, false on a new instance; the protected constructor only
 * forwards serialization info to AchievementData.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Model.Achievements
{
    [Serializable]
    public class AstartesData : AchievementData
    {
        protected AstartesData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public AstartesData()
        {
            CPUsed = false;
        }

        public bool CPUsed { set; get; }
    }
}
