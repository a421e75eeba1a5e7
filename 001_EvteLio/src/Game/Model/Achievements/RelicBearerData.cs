/*
 * Achievement state recording FirstBearerUnitId, which is -1 until a unit id is assigned; the
 * protected constructor only forwards serialization info to AchievementData.
 */
using System;
using System.Runtime.Serialization;

namespace Game.Model.Achievements
{
    [Serializable]
    public class RelicBearerData : AchievementData
    {
        protected RelicBearerData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public RelicBearerData()
        {
            FirstBearerUnitId = -1;
        }

        public int FirstBearerUnitId { set; get; }
    }
}
