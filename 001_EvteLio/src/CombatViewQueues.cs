/// <summary>
/// Static class that defines the combatViewQueues available
/// </summary>
public static class CombatViewQueues
{
    /// <summary>
    /// The values are queue names used as keys. Code using the same string shares one queue.
    /// </summary>
    public static readonly string Default = "CombatViewQueueDefault";
    /// <summary>
    ///     Combat View Queue used for all Networked operations that require to be sequential even if there are multiple operations on same units
    /// </summary>
    public static readonly string NetworkViewQueue = "NetworkViewQueue";
    public const string PurchaseQueue = "PurchaseQueue";
    public static readonly string MultiplayerQueue = "MultiplayerQueue";
}
