/*
 * Transitions that move the network session between its states. Most operations come as a triple
 * of request, Success and Failure, as with Login, LoginSuccess and LoginFailure.
 */
namespace EvteLio.SpaceHulk.Multiplayer
{
    public enum NetworkTransitions
    {
        /// <summary>
        /// FailureHandled comes first, so it has value 0.
        /// </summary>
        FailureHandled,
        RequestId,
        RequestIdFailure,
        RequestIdSuccess,
        CreateAccount,
        CreateAccountFailure,
        CreateAccountSuccess,
        Login,
        LoginFailure,
        LoginSuccess,
        RefreshSlots,
        RefreshSlotsSuccess,
        RefreshSlotsFailure,
        RequestGame,
        RequestGameFailure,
        /// <summary>
        /// RequestGame has no Success member; its outcome other than failure is RequestGamePending.
        /// </summary>
        RequestGamePending,
        DeclineInvitation,
        DeclineInvitationSuccess,
        DeclineInvitationFailure,
        RemoveBuddy,
        RemoveBuddySuccess,
        RemoveBuddyFailure,
        RevokeGame,
        RevokeGameSuccess,
        RevokeGameFailure,
        AcceptInvitation,
        AcceptInvitationSuccess,
        AcceptInvitationFailure,
        SendToCloud,
        SendToCloudSuccess,
        SendToCloudFailure,
        ReceiveFromCloud,
        ReceiveFromCloudSuccess,
        ReceiveFromCloudFailure,
        JoinGame,
        JoinGameSuccess,
        JoinGameFailure,
        /// <summary>
        /// Leaving a game or lobby, or failing while in one, is a single member with no request
        /// triple.
        /// </summary>
        ExitGame,
        GameFailure,
        JoinLobby,
        JoinLobbySuccess,
        JoinLobbyFailure,
        ExitLobby,
        LobbyFailure
    }
}
