/*
 * Gamepad zone that receives a GUI message and returns nothing.
 */
namespace EvteLio.SpaceHulk.GamePad
{
    public interface IGamePadZone
    {
        void OnHandle(GUIMessages message);
    }
}
