using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem;

namespace Game.Model.Achievements
{
    /// <summary>
    /// Per-mission progress of an achievement, kept in the model and saved with it.
    /// </summary>
    [Serializable]
    public class AchievementData : ISerializable
    {
        protected AchievementData(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Deserialize(this, info, context);
        }

        public AchievementData()
        {
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Serialize(this, info, context);
        }
    }
}
