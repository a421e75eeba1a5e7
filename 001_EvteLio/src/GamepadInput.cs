using UnityEngine;
using GarroTix.Core;

/// <summary>
/// Gamepad control of the board camera: the left stick pans and the right stick zooms, as
/// messages on the input queue like the touch input's.
/// </summary>
public class GamepadInput : IInput
{
    /// <summary>
    /// Screen pixels a full stick push pans in a second.
    /// </summary>
    private const float PanSpeed = 400f;
    private const float ZoomSpeed = 10f;

    public void UpdateInput()
    {
        GamepadController pad = GamepadController.Instance;
        int controller = ControllerDirector.Instance.CurrentController;

        Vector2 pan = pad.LeftStick(controller);
        if (pan != Vector2.zero)
        {
            MessageBroker.Instance.SendMessage(InputManagerQueues.Default, this, InputManagerMessages.Pan, pan * PanSpeed * Time.deltaTime);
        }

        float zoom = pad.GetAxis(Controls.Axis.RightStickY, controller);
        if (zoom != 0f)
        {
            MessageBroker.Instance.SendMessage(InputManagerQueues.Default, this, InputManagerMessages.Zoom, zoom * ZoomSpeed * Time.deltaTime);
        }
    }

    public void LateUpdateInput()
    {
    }
}
