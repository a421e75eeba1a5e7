/*
 * Names five kinds of multiplayer server, from Account to Lobby.
 */
namespace EvteLio.SpaceHulk.Multiplayer
{
    public enum ServerType
    {
        Account,
        Match,
        Game,
        Web,
        Lobby
    }
}
