/// <summary> Describes states of application 
/// in accordance with state pattern </summary>
public enum GameStates
{

	/// <summary>
	/// None is 0 and is the default state. BeforeUserInput and BeforeAIInput are appended at the
	/// end.
	/// </summary>
	None,
	UserInput, 
	AIInput, 
	GameInput, 
	Processing, 
    NetworkWait,
    GamePaused,
    Interrupted,
	BeforeUserInput,
	BeforeAIInput
}
