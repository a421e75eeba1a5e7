/*
 * String names of two MessageBroker queues; Default carries InputManager messages.
 */
using GarroTix.Core;

public static class InputManagerQueues
{
	public static readonly string Default = "InputManagerQueueDefault";

	public static readonly string GUIQueue = "GUIQueue";
}
