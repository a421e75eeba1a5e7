namespace GarroTix.Core {

	/// <summary>
	/// Class to represent a message which can be passed through the various
	/// message queues maintained by the Message Broker
	/// </summary>
	public class Message {
		
		private object sender;
		
		private int messageType;

		private object messageObject;
		
		public Message (object sender, object messageType, object messageObject)
		{
			this.sender = sender;

			// The messageType argument must be a boxed int or an int-based enum; any other boxed
			// type throws InvalidCastException.
			this.messageType = (int) messageType;

			this.messageObject = messageObject;
		}

		public Message (object sender, object messageType)
		{
			this.sender = sender;

			this.messageType = (int) messageType;

			this.messageObject = null;
		}

		/// <summary>
		/// Gets the object sending this message.
		/// </summary>
		/// <value>The sender.</value>
		public object Sender
		{
			get
			{
				return sender;
			}
		}

		/// <summary>
		/// Gets the type of the message.
		/// </summary>
		/// <value>The type of the message.</value>
		public int MessageType
		{
			get
			{
				return messageType;
			}
		}
		
		/// <summary>
		/// Gets the message object.
		/// </summary>
		/// <value>The message object.</value>
		public object MessageObject
		{
			get
			{
				return messageObject;
			}
		}
		
		/// <summary>
		/// Determines whether this message is of type obj.
		/// </summary>
		/// <returns><c>true</c> if this instance is of the specified type; otherwise, <c>false</c>.</returns>
		/// <param name="obj">Object.</param>
		public bool Is(object obj)
		{
			// The same unboxing rule applies to obj.
			return ((int)obj) == messageType;
		}
	}
}
