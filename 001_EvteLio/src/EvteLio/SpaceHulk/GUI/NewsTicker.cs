/*
 * Shows a single news line. It starts with a localized fetching placeholder and replaces it with
 * each NewsLineReceived message from the multiplayer queue, subscribing only while enabled.
 */
using Game.Model;
using System.Collections.Generic;
using GarroTix.Core;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class NewsTicker : MonoBehaviour, IMessageSubscriber
	{
		[SerializeField]
		private UILabel textLabel;
		
		private void Start()
		{
			textLabel.text = Localizer.GetText("MENU_TEXT_FETCHINGNEWS");
		}
		
		void OnEnable()
		{
			SubscribeMessages();
		}

		void OnDisable()
		{
			UnsubscribeMessages();
		}

		private void SubscribeMessages()
		{
			List<int> messages = new List<int>();
			messages.Add((int)MultiplayerMessages.NewsLineReceived);
			MessageBroker.Instance.AddSubscriber(CombatViewQueues.MultiplayerQueue, this, messages);
		}
		
		private void UnsubscribeMessages()
		{
			MessageBroker.Instance.RemoveSubscriber(this);
		}

		public void OnMessage(string queueName, Message message)
		{
			if (queueName == CombatViewQueues.MultiplayerQueue)
			{
				if (message.Is(MultiplayerMessages.NewsLineReceived))
				{
					// The message payload is cast to a string, and each new line replaces the
					// previous text.
					textLabel.text = (string)message.MessageObject;
				}
			}
		}
	}
}
