// Stand-in for the online-status SDK wrapper (namespace EvteLio.Steamworks): the game only imports the namespace and calls nothing in it; nobody is online.
namespace EvteLio.Steamworks
{
    public static class OnlineService
    {
    }
}
