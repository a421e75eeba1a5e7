/*
 * Uses the test class itself as the subscriber and records every delivered message in a list.
 * Sends on the subscribed queue and type, on another type, and on a queue never created, then
 * removes the subscription and sends again.
 */
using System.Collections.Generic;
using GarroTix.Core;
using Xunit;

namespace Game.Tests
{
    public class MessageBrokerTests : IMessageSubscriber
    {
        private readonly List<Message> received = new List<Message>();

        void IMessageSubscriber.OnMessage(string queueName, Message message)
        {
            received.Add(message);
        }

        [Fact]
        public void SubscriberReceivesWhatIsSentOnItsQueueAndTypeOnly()
        {
            MessageBroker broker = MessageBroker.Instance;
            broker.Enabled = true;
            broker.CreateQueue("TestQueue");
            // The subscription covers message type 7 only.
            broker.AddSubscriber("TestQueue", this, new List<int> { 7 });

            broker.SendMessage("TestQueue", this, 7, "payload");
            broker.SendMessage("TestQueue", this, 8, "other type");
            broker.SendMessage("NeverCreated", this, 7, "dropped");

            // Of the three sends, only the one on the created queue with type 7 arrives.
            Assert.Single(received);
            Assert.Equal("payload", received[0].MessageObject);

            broker.RemoveSubscriber("TestQueue", this);
            broker.SendMessage("TestQueue", this, 7, "after removal");
            // After removal, the count stays at one.
            Assert.Single(received);
        }
    }
}
