/// <summary> Describes transitions between states of application 
/// in accordance with state pattern </summary>
public enum GameTransitions
{
	/// <summary>
	/// The values are implicit, 0 to 16. Since Init is 0, an unset transition reads as Init. Append
	/// new transitions so existing integers keep their meaning.
	/// </summary>
	Init,
	InitRemote,
	UserAction,
	GameAction,
	PreUserAction,
	AIAction,
	AIControls,
	UserControls,
	UserToStoryControls,
	PauseGame,
	UnpauseGame,
	InterruptGame,
  ActionSelected,
  AISelectionDone,
  WaitNetworkState,
  ReceivedNetworkState,
  InitProcessing
}
