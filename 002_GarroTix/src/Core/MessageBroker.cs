using System.Collections.Generic;
using UnityEngine;

namespace GarroTix.Core
{
	/// <summary>
	/// Messagebroker is a singleton class which maintains all message queues in the 
	/// system. Message queues are only valid if they have been created. 
	/// </summary>
	public class MessageBroker
	{
		/// <summary>
		/// The static instance of MessageBroker
		/// </summary>
		private static MessageBroker broker = new MessageBroker ();

		/// <summary>
		/// Holds all queues in the system. A message queue is only valid once it 
		/// has been created using the CreateQueue method.
		/// </summary>
		private Dictionary<string, Dictionary<int, MessageDelegate>> queues = 
								new Dictionary<string, Dictionary<int, MessageDelegate>>();

			/// <summary>
		/// If set to <c>false</c>, no messages can be sent through the queues, and all 
		/// queues will be empty if sent
		/// </summary>
		private bool enabled = false;

		/// <summary>
		/// Returns the single instance of message broker.
		/// </summary>
		/// <value>The instance.</value>
		public static MessageBroker Instance
		{
			get {
				return broker;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GarroTix.Core.MessageBroker"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				// Messages are dropped silently while this is false, which is the default.
				// Creating queues and subscribing still work.
				enabled = value;
			}
		}
		
		
		/// <summary>
		/// Creates the queue.
		/// </summary>
		/// <param name="queueName">Queue name.</param>
		public void CreateQueue (string queueName)
		{
			// Creating an existing queue does nothing and keeps its subscribers.
			if (!queues.ContainsKey (queueName))
			{
				Logging.Log( LogLevel.DEBUG, "MessageBroker: Creating queue " + queueName );
				queues.Add (queueName, new Dictionary<int, MessageDelegate>());
			}
		}
		
		/// <summary>
		/// Adds a subscriber to the specifed queue for the specified message types. The subscriber
		/// takes the form of a delegate supplied by the ojbect who is subscribing. When a message 
		/// is posted to the queue of the specifed MessageType, the delegate will be called and the 
		/// message passed
		/// </summary>
		/// <param name="queueName">Queue name.</param>
		/// <param name="messageTypes">Message types.</param>
		/// <param name="subscriber">Subscriber.</param>
		public void AddSubscriber (string queueName, IMessageSubscriber subscriber, List<int> messageTypes)
		{
			if (!queues.ContainsKey (queueName))
			{
				// The subscription is dropped, so queues must be created before anyone subscribes.
				Debug.LogError ("MessageBroker: Trying to subscribe to unknown queue " + queueName);
				return;
			}
			
			Dictionary<int, MessageDelegate> queue = queues[queueName];
			
			if (queue != null)
			{
				foreach (int messageType in messageTypes)
				{
					Logging.Log (LogLevel.DEBUG, "MessageBroker: Adding subscriber to queue " + queueName + " for messagetype " + messageType);

					// Adding the same subscriber twice for a type makes it run twice per message.
					if (queue.ContainsKey (messageType))
					{
						MessageDelegate messageDelegate = queue[messageType];
							
						messageDelegate += subscriber.OnMessage;
						
						// Delegates are immutable and += builds a new one, so the result must be
						// stored back.
						queue[messageType] = messageDelegate;
					} 
					else 
					{
						queue.Add (messageType, subscriber.OnMessage);
					}
				}
			}
		}
		
		/// <summary>
		/// Removes the specified subscriber from the specified message queue
		/// </summary>
		/// <param name="queueName">Queue name.</param>
		/// <param name="subscriber">Subscriber.</param>
		public void RemoveSubscriber (string queueName, IMessageSubscriber subscriber)
		{
			if (!queues.ContainsKey (queueName))
			{
				Debug.LogError ("MessageBroker: Trying to unsubscribe from unknown queue " + queueName);
				return;
			}
			
			Dictionary<int, MessageDelegate> queue = queues[queueName];

			// Have to create a new dictionary to perform the update as we are enumerating it 
			// just during this function
			Dictionary<int, MessageDelegate> newMessageDelegates = new Dictionary<int, MessageDelegate>();

			Logging.Log (LogLevel.DEBUG, "MessageBroker: Removing subscriber from queue " + queueName);

			if (queue != null)
			{
				foreach (int type in queue.Keys)
				{
					MessageDelegate messageDelegate = queue [type];

					// -= removes one matching entry, so a subscriber added twice keeps one.
					// Removing the last one leaves a null delegate under the type, which
					// PerformSend skips.
					messageDelegate -= subscriber.OnMessage;

					newMessageDelegates[type] = messageDelegate;
				}

				foreach (int type in newMessageDelegates.Keys)
				{
					MessageDelegate md = newMessageDelegates[type];
					queue [type] = md;
				}
			}
			
		}
		
		// Removes the subscriber from all message queues
		public void RemoveSubscriber (IMessageSubscriber subscriber)
		{
			// Only the inner dictionaries change here, so enumerating queues.Keys stays valid.
			foreach (string q in queues.Keys)
			{
				RemoveSubscriber (q, subscriber);
			}
		}
		
		public void RemoveAllSubscribers (string queueName)
		{		
			if (!queues.ContainsKey (queueName))
			{
				Debug.LogError ("MessageBroker: Trying to unsubscribe all from unknown queue " + queueName);
				return;
			}
			
			Dictionary<int, MessageDelegate> queue = queues[queueName];
			
			if (queue != null)
			{
				queue.Clear ();
			}			
		}

		public void SendMessage (string queueName, Message msg)
		{
			if (enabled) 
			{
				// While disabled, the message is discarded rather than queued.
				PerformSend (queueName, msg);
			}
		}

		public void SendMessage (string queueName, object sender, object messsageType, object data)
		{
			if (enabled) 
			{
				PerformSend (queueName, new Message (sender, messsageType, data));
			}
		}

		public void SendMessage (string queueName, object sender, object messsageType)
		{
			if (enabled) 
			{
				PerformSend (queueName, new Message (sender, messsageType));
			}
		}
		
		/// <summary>
		/// Pass through to the specifed queue the specifed message. The message type
		/// can be used to filter delivery to the main delegate.
		/// </summary>
		/// <param name="queueName">Queue name.</param>
		/// <param name="msg">Message</param>
		private void PerformSend (string queueName, Message msg)
		{ 
			if (!queues.ContainsKey (queueName))
			{
				// An unknown queue is ignored silently, unlike AddSubscriber, which logs an error.
				return;
			}


			Dictionary<int, MessageDelegate> queue = queues[queueName];

			if (queue != null)
			{
				if (queue.ContainsKey(msg.MessageType))
				{
					MessageDelegate messageDelegate = queue[msg.MessageType];
					
					if (messageDelegate != null)
					{
						// Subscribers run synchronously on the sender's thread in the order they
						// were added. An exception stops the later subscribers and propagates to
						// the sender.
						messageDelegate(queueName, msg);
					}
				}
			}
		}
	}
}
