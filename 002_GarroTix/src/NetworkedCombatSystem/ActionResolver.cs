/*
 * Holds the action being resolved in a combat and the result events it produces, and converts
 * between this state and bytes. PerformAction runs under the shared Combat.ActionLocker: it
 * records the action, asks the turn controller whether the sender may act, clears earlier results,
 * then calls the game model's before, execute, after and late-after steps, with the turn queues
 * processed between them. RegisterResultEvent appends to the same list that PerformAction clears.
 * FromByteArray reads a peer's bytes through a binder that limits which types may be built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem
{
    [Serializable]
    public class ActionResolver : ISerializable
    {
        /// <summary>
        /// Initial capacity of each new result list; as a public static field it is shared by all
        /// instances and can be changed at run time.
        /// </summary>
        public static int ACTION_RESULTS_DEFAULT_SIZE = 4;

        private IAction currentAction;

        /// <summary>
        /// Written and read by SerializeList and DeserializeList under the key "resultEvents", so
        /// the constructor below and GetObjectData must use the same key.
        /// </summary>
        [CustomSerializedAttribute]
        private List<IResultEvent> resultEvents;

        /// <summary>
        /// Deserialization constructor: fills the other fields through the helper first, then
        /// rebuilds the result list from its own entry.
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

        public void Clear()
        {
            // The list instance is kept, so a reference taken from ResultEvents stays valid but
            // becomes empty.
            currentAction = null;
            resultEvents.Clear();
        }

        public void PerformAction(IAction action)
        {
            lock (Combat.ActionLocker)
            {
                // Set before the turn check, so a refused action still shows as CurrentAction
                // while the previous results stay in the list.
                currentAction = action;

                Logging.Log(LogLevel.INFO,
                            "Action: " + action + " ActionSender: " + action.Sender.Id);
                // Refused only when both hold: the sender may not act now and the action does not
                // allow acting on another player's turn.
                if (!Combat.TurnController.PlayerCanGo(action.Sender) && !action.AllowsOtherPlayerTurn())
                {
                    Logging.Log("Action refused as player cannot make his turn at this moment !!");
                    return;
                }

                ResultEvents.Clear();
                
                GC.Collect();
                
                // The model's before step runs ahead of Execute, and the turn queues are processed
                // after AfterAction and before LateAfterAction.
                Model.GameModel.Instance.BeforeAction();            
                action.Execute();
            
                Model.GameModel.Instance.AfterAction();
                Combat.TurnController.ProcessQueues();
                Model.GameModel.Instance.LateAfterAction();    
            }
           
        }

        public void RegisterResultEvent(IResultEvent result)
        {
            // The setter can make ResultEvents null; results registered then are dropped.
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

        public static IAction FromByteArray(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            stream.Position = 0;
            BinaryFormatter formatter = new BinaryFormatter();
            // The bytes come from a peer: only the game's own types, plain values and the
            // collections that hold them are read.
            formatter.Binder = new ActionTypesBinder();
            IAction action = formatter.Deserialize(stream) as IAction;
            stream.Close();
            return action;
        }

        private sealed class ActionTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing true makes GetType throw for a name it cannot resolve, so such a type
                // fails before the check.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsActionType(type))
                {
                    throw new SerializationException("Type " + type + " is not read from an action.");
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type and generics by every type argument. For
            /// example, Dictionary&lt;string,int&gt; passes because its arguments are a string and
            /// a primitive and its namespace is System.Collections.Generic. Types from assemblies
            /// other than the core library, and not named System or Microsoft, pass directly.
            /// </summary>
            private static bool IsActionType(Type type)
            {
                if (type.IsArray)
                {
                    return IsActionType(type.GetElementType());
                }
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsActionType(argument))
                    {
                        return false;
                    }
                }
                string assembly = type.Assembly.GetName().Name;
                if (type.Assembly != typeof(object).Assembly && !assembly.StartsWith("System") && !assembly.StartsWith("Microsoft"))
                {
                    return true;
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string)
                    || type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic";
            }
        }
    }
}
