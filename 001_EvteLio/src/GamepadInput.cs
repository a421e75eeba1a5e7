using UnityEngine;
using GarroTix.Core;

/// <summary>
/// Gamepad control of the board camera: the left stick pans and the right stick zooms, as
/// messages on the input queue like the touch input's.
/// </summary>
public class GamepadInput : IInput
{
    /// <summary>
    /// World units a full stick push moves the camera's target in a second.
    /// </summary>
    private const float PanSpeed = 20f;
    private const float ZoomSpeed = 10f;

    public void UpdateInput()
    {
        GamepadController pad = GamepadController.Instance;
        int controller = ControllerDirector.Instance.CurrentController;

        Vector2 pan = pad.LeftStick(controller);
        if (pan != Vector2.zero)
        {
            // The camera's Pan moves the rig before its bounds check; PanTo clamps the target
            // within the bounds, and the rig follows it there. The step starts from the target
            // and turn of the camera that is active, the overview or the strategic view (the
            // overview's under the action camera, which takes no pan).
            BaseCamera camera = CameraManager.Instance.GetCurrentCamera() ?? CameraManager.Instance.OverviewCamera;
            Vector3 target = camera.GetTargetPosition() + camera.Container.rotation * new Vector3(pan.x, 0f, pan.y) * PanSpeed * Time.deltaTime;
            MessageBroker.Instance.SendMessage(InputManagerQueues.Default, this, InputManagerMessages.PanTo, target);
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
