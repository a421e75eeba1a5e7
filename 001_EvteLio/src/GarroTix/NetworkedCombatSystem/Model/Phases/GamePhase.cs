/*
 * Model phase with no state of its own. Its protected constructor is the ISerializable
 * deserialization hook, passed straight to BasePhase.
 */
using System;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem.Model.Phases
{
    [Serializable]
    public class GamePhase : BasePhase, ISerializable, IModelPhase
    {
        protected GamePhase(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public GamePhase()
        {

        }
    }
}
