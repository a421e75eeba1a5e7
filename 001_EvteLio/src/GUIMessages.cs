/// <summary> Messages exchanged by GUI 
/// controllers and view. </summary>
public enum GUIMessages
{
	/// <summary>
	/// Right and Left are 0 and 1, Up and Down are 2 and 3, and the activate and back press/release
	/// pairs follow.
	/// </summary>
	RightButton,
	LeftButton,

	UpButton,
	DownButton,

    ActivatePressedButton,
    ActivateReleasedButton,
	BackPressedButton,
	BackReleasedButton
}
