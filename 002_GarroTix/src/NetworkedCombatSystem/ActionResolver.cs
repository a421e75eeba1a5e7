using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// Holds the action being resolved and the result events it produced. ToByteArray serializes
    /// this whole object.
    /// </summary>
    [Serializable]
    public class ActionResolver : ISerializable
    {
        /// <summary>
        /// This is only the starting capacity of the result list, which grows past it as events are
        /// added.
        /// </summary>
        public static int ACTION_RESULTS_DEFAULT_SIZE = 4;

        private IAction currentAction;

        [CustomSerializedAttribute]
        private List<IResultEvent> resultEvents;

        /// <summary>
        /// Deserialization constructor. The list is read under the key "resultEvents", which must
        /// match the key GetObjectData writes.
        /// </summary>
        protected ActionResolver(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Deserialize(this, info, context);
            resultEvents = SerializationHelper.DeserializeList<IResultEvent>(info, "resultEvents");
        }

        public ActionResolver()
        {
            resultEvents =
                new List<IResultEvent>(ACTION_RESULTS_DEFAULT_SIZE);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Serialize(this, info, context);
            SerializationHelper.SerializeList<IResultEvent>(info, "resultEvents", resultEvents);
        }

        public IAction CurrentAction
        {
            get { return currentAction; }
        }

        public List<IResultEvent> ResultEvents
        {
            get { return resultEvents; }
            set { resultEvents = value; }
        }

        /// <summary>
        /// Throws if ResultEvents was set to null.
        /// </summary>
        public void Clear()
        {
            currentAction = null;
            resultEvents.Clear();
        }

        /// <summary>
        /// Runs one action under Combat.ActionLocker so actions never interleave. currentAction is
        /// set before the turn check, so a refused action still shows as CurrentAction while the
        /// previous results are kept.
        /// </summary>
        public void PerformAction(IAction action)
        {
            lock (Combat.ActionLocker)
            {
                currentAction = action;

                // action and action.Sender must be non-null here, because the message reads
                // action.Sender.Id.
                Logging.Log(LogLevel.INFO,
                            "Action: " + action + " ActionSender: " + action.Sender.Id);
                if (!Combat.TurnController.PlayerCanGo(action.Sender) && !action.AllowsOtherPlayerTurn())
                {
                    Logging.Log("Action refused as player cannot make his turn at this moment !!");
                    return;
                }

                // Cleared only once the action is accepted, so the events raised by Execute and
                // the hooks below belong to this action alone.
                ResultEvents.Clear();
                
                GC.Collect();
                
                // The order is fixed: the model's before hook, the action, the after hook, the
                // turn queues, then the late hook.
                Model.GameModel.Instance.BeforeAction();            
                action.Execute();
            
                Model.GameModel.Instance.AfterAction();
                Combat.TurnController.ProcessQueues();
                Model.GameModel.Instance.LateAfterAction();    
            }
           
        }

        /// <summary>
        /// The event is silently dropped when the list was set to null.
        /// </summary>
        public void RegisterResultEvent(IResultEvent result)
        {
            if (ResultEvents != null)
            {
                resultEvents.Add(result);
            }
        }

        public byte[] ToByteArray()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, this);
            byte[] data = stream.ToArray();
            stream.Close();
            return data;
        }

        /// <summary>
        /// Returns null when the data deserializes to something that is not an IAction.
        /// </summary>
        public static IAction FromByteArray(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            stream.Position = 0;
            BinaryFormatter formatter = new BinaryFormatter();
            IAction action = formatter.Deserialize(stream) as IAction;
            stream.Close();
            return action;
        }
    }
}
