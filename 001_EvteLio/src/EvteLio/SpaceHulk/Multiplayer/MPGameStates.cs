/*
 * States of a multiplayer match: waiting for the initial state, handling user actions, requesting
 * state, replaying, and finishing online.
 */
namespace EvteLio.SpaceHulk.Multiplayer
{
    public enum MPGameStates
    {
        None,
        WaitingInitialState,
        CheckState,
        WaitingUserAction,
        SendingUserAction,
        RequestingState,
        Replaying,
        Replayed,
        FinishingOnine
    }
}
