/*
 * Achievement state with one ControlRoomDeflorated flag, false on a new instance; the protected
 * constructor only forwards serialization info to AchievementData.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Model.Achievements
{
    [Serializable]
    public class StandAgainstData : AchievementData
    {
        protected StandAgainstData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public StandAgainstData()
        {
            ControlRoomDeflorated = false;
        }

        public bool ControlRoomDeflorated { set; get; }
    }
}
