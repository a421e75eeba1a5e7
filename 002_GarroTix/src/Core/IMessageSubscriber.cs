namespace GarroTix.Core
{
	/// <summary>
	/// Interface for message subscribers the message is routed to by passing as argument
	/// the message queue as the caller might process more than one queue
	/// </summary>
    public interface IMessageSubscriber
    {
        /// <summary>
        /// Same signature as MessageDelegate, so OnMessage can be passed where that delegate is
        /// expected.
        /// </summary>
        void OnMessage(string queueName, Message message);
    }
}
