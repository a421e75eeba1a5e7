/*
 * Names the broker queues for system, network, combat and statistics messages, as constant strings
 * shared by senders and subscribers.
 */
namespace GarroTix.Core
{
    public static class SystemQueues
    {
        public static readonly string SystemMessages = "SystemMessages";
        public static readonly string NetworkMessages = "NetworkMessages";
        public static readonly string CombatMessages = "CombatMessages";
        public static readonly string StatMessages = "StatMessages";
    }
}
