/// <summary> Describes who issued camera input. </summary>
public enum CameraInputSender
{
	/// <summary>
	/// PLAYER_INPUT is 0, so an unset sender reads as player input.
	/// </summary>
	PLAYER_INPUT,
	GAME_LOGIC,
	GAMEPAD
}
