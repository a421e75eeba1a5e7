/*
 * Transition names for the multiplayer game flow. They cover initial state exchange, user actions,
 * state requests, the AI start, replay, and finishing the game locally or online.
 */
namespace EvteLio.SpaceHulk.Multiplayer
{
    public enum MPGameTransitions
    {
        SendInitialState,
        ContinueGame,
        ReceivedInitialState,
        UserActionMode,
        SendUserAction,
        ActionAccepted,
        RequestState,
        ReceivedState,
        StartAI,
        StartReplay,
        ReplayDone,
        ConfirmReplay,
        FinishGame,
        FinishGameOnline,
        FinishGameOnlineComplete
    }
}
