/*
 * Base for result events: it serializes through SerializationHelper in both directions, and by
 * default HandleEvent returns false, claiming no action, until a subclass overrides it.
 */
using System;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem
{
    [Serializable]
    public class BaseEvent : IResultEvent, ISerializable
    {
        protected BaseEvent(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Deserialize(this, info, context);
        }

        public BaseEvent()
        {
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Serialize(this, info, context);
        }

        public virtual bool HandleEvent(IAction action)
        {
            return false;
        }
    }
}
