/*
 * States of the network session. Besides Ready and Failure, there is one in-progress state per
 * request, such as logging in or syncing with the cloud, plus the game and lobby states with their
 * starting steps.
 */
namespace EvteLio.SpaceHulk.Multiplayer
{
    public enum NetworkStates
    {
        Ready,
        Failure,
        RequestingId,
        CreatingAccount,
        LoggingIn,
        RefreshingSlots,
        RequestingGame,
        DecliningInvitation,
        AcceptingInvitation,
        RemovingBuddy,
        RevokingGame,
        SendingToCloud,
        UpdatingFromCloud,
        StartingGame,
        Game,
        StartingLobby,
        Lobby,
        CreateGame
    }
}
