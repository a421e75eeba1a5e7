// Stand-in for the mobile games-services SDK's basic API types the repository's SDK files name (ResponseStatus, Events.IEvent, Multiplayer.Invitation); nothing reads their members.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}
