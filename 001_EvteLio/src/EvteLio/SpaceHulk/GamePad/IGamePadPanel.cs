/*
 * Gamepad panel that receives a GUI message and returns a bool for it.
 */
namespace EvteLio.SpaceHulk.GamePad
{
    public interface IGamePadPanel
    {
        bool OnHandle(GUIMessages message);
    }
}
