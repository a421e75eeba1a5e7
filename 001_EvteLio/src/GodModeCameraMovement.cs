/*
 * Moves a free camera from keyboard and mouse input in LateUpdate. ProcessKeyboardInput turns keys
 * into per-frame distances and angles stored in fields. LateUpdate then applies them to the
 * transform.
 */
using UnityEngine;

/// <summary>
/// Simple script to pan/tilt GodMode cam
/// </summary>
public class GodModeCameraMovement : MonoBehaviour {

	public float MovementSpeed;
	public float RotationSpeed;

	private GamepadState m_gamepad;

	private Vector3 m_deltaMovement;
	private Vector3 m_deltaRotation;

	private float m_horizontalMovement;
	private float m_verticalMovement;
	private float m_horizontalRotation;
	private float m_verticalRotation;

	private Vector3 m_previousMousePosition;

	void LateUpdate() 
	{
		ProcessKeyboardInput();
		// A gives a positive horizontal value and Vector3.left turns that into leftward movement,
		// so D moves right. The values already include Time.deltaTime; with MovementSpeed 10 and a
		// 0.02 s frame the camera moves 0.2 units.
		m_deltaMovement = Vector3.forward * m_verticalMovement + Vector3.left * m_horizontalMovement;

		transform.Translate (m_deltaMovement, Space.Self);
		// Pitch turns about the camera's own X axis. Mouse Y is negated, so moving the mouse up
		// gives a negative pitch, which tilts the view upward.
		transform.Rotate(-m_verticalRotation, 0, 0);
		// Yaw turns about the world Y axis rather than the local one, so repeated pitch and yaw do
		// not roll the horizon.
		transform.Rotate(0, m_horizontalRotation, 0, Space.World);
	}

	private void ProcessKeyboardInput() 
	{
		// With the else-if chain, W wins when W and S are both held, and A wins over D.
		if (Input.GetKey(KeyCode.W)) 
		{
			m_verticalMovement = MovementSpeed * Time.deltaTime;
		}
		else if (Input.GetKey(KeyCode.S)) 
		{
			m_verticalMovement = -1.0f * MovementSpeed * Time.deltaTime;
		}
		else 
		{
			m_verticalMovement = 0.0f;
		}
		
		if (Input.GetKey(KeyCode.A)) 
		{
			m_horizontalMovement = MovementSpeed * Time.deltaTime;
		}
		else if (Input.GetKey(KeyCode.D))
		{
			m_horizontalMovement = -1.0f * MovementSpeed * Time.deltaTime;		
		}
		else 
		{
			m_horizontalMovement = 0.0f;
		}

        // Rotation applies only while the right mouse button is held; otherwise both angles are
        // zeroed so the camera stops turning.
        if (Input.GetMouseButton(1))
        {

            m_verticalRotation = Input.GetAxis("Mouse Y") * RotationSpeed * Time.deltaTime;
            m_horizontalRotation = Input.GetAxis("Mouse X") * RotationSpeed * Time.deltaTime;
        }
        else
        {
            m_verticalRotation = 0.0f;
            m_horizontalRotation = 0.0f;
        }
	}

	private void ProcessGamepadInput()
	{
        GamepadStateSharedData data = new GamepadStateSharedData(string.Empty);
        m_gamepad = GamepadState.GetState(data);

		m_horizontalMovement = -m_gamepad[Controls.Axis.LeftStickX] * MovementSpeed * Time.deltaTime;
		m_verticalMovement = -m_gamepad[Controls.Axis.LeftStickY] * MovementSpeed * Time.deltaTime;	

		m_verticalRotation = -m_gamepad[Controls.Axis.RightStickY] * RotationSpeed * Time.deltaTime;
		m_horizontalRotation = m_gamepad[Controls.Axis.RightStickX] * RotationSpeed * Time.deltaTime;
	}
}
