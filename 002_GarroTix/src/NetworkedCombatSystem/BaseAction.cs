/*
 * Base for combat actions: each records the id of the sending player, serializes itself through
 * SerializationHelper in both directions, and reaches shared game state through Combat. Subclasses
 * supply Execute; ExecuteNested sets nestedMode before calling it, and the other virtual queries
 * default to no unit and false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem
{
    [Serializable]
    public abstract class BaseAction : IAction, ISerializable
    {
        protected bool nestedMode;

        public abstract void Execute();

        /// <summary>
        /// -1 marks no sender; Sender resolves the player from this id on each access rather than
        /// holding a reference to it.
        /// </summary>
        protected int senderId = -1;

        protected BaseAction(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Deserialize(this, info, context);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Serialize(this, info, context);
        }

        public Player Sender
        {
            get
            {
                return Combat.PlayerManager.GetPlayerById(senderId);
            }
        }

        protected List<IResultEvent> resultEvents
        {
            get
            {
                return Combat.ActionResolver.ResultEvents;
            }
        }

        public BaseAction(int senderId)
        {
            this.senderId = senderId;
        }

        public virtual GameUnit Unit
        {
            get { return null; }
        }

        public virtual void ExecuteNested()
        {
            // The flag is set here and not cleared, so it stays true for this instance after
            // Execute returns.
            nestedMode = true;
            Execute();
        }

        public virtual bool AllowsOtherPlayerTurn()
        {
            return false;
        }

        public virtual bool IsUndoable()
        {
            return false;
        }

        public virtual bool IsService()
        {
            return false;
        }
    }
}
