/// <summary> Messages for InputManager 
/// controller.</summary>
public enum InputManagerMessages
{
	/// <summary>
	/// Pan, Zoom and Rotate are 0 to 2, matching the order of CameraControlType.
	/// </summary>
	Pan,
	Zoom,
	Rotate,
	Click,
	PanTo,
	SwitchUnit,
	SwitchUnitBack,

	NumButton,
	SwitchSquad
}
