/*
 * Kinds of multiplayer notification: game and turn starts, game end, invitations received or
 * declined, and four kinds of revocation.
 */
namespace EvteLio.SpaceHulk.Multiplayer
{
    public enum NotificationMessageType
    {
        GameStarted,
        TurnStarted,
        GameFinished,
        InviteReceived,
        InviteDeclined,
        PlayerRevoked,
        InviteRevoked,
        AutoRevoked,
        TeammateRevoked
    }
}
