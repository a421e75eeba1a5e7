/*
 * Four screen phases: out, transitioning in, in, and transitioning out.
 */
namespace EvteLio.SpaceHulk.GUI
{
    public enum ScreenStates
    {
        Out,
        TransitioningIn,
        In,
        TransitioningOut
    }
}
