namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Provides the datasource from which to retrieve information.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// ReadCacheOrNetwork is 0 and is the default source.
        /// </summary>
        ReadCacheOrNetwork,
        ReadNetworkOnly,
    }
}
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        /// <summary>
        /// The values start at 1, so 0 is not a named member.
        /// </summary>
        Hidden = 1,
        Revealed = 2,
    }
}
namespace GooglePlayGames.BasicApi
{
    /// <summary>Callback for handling an invitation being received.</summary>
    /// <remarks>This is usually called when the player clicks on an invitation notification</remarks>
    public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enumeration for describing the time span for which to retrieve leaderboard results.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// The values start at 1. 0 is not a valid time span.
        /// </summary>
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    /// <summary>
    /// Enumeration for describing the collection type for which to retrieve leaderboard results.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// The values start at 1. 0 is unnamed.
        /// </summary>
        Public = 1,
        Social = 2,
    }

    /// <summary>
    /// Enumeration for identifying which rows to retrieve, relative to the player.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// The values start at 1. 0 is unnamed.
        /// </summary>
        TopScores = 1,
        PlayerCentered = 2,
    }
}
