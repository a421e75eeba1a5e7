/// <summary> Define messages exchanged 
/// between combat view parts. </summary>
public enum CombatViewMessages
{
	/// <summary>
	/// The values are implicit. Keep new messages appended, or any code that stores or switches on
	/// integers will see different messages. The Panels and Input groups are only comments and do
	/// not change numbering.
	/// </summary>
	UpdateView,
	EventProcessingFinished,
	EventFinished,
	NewRound,
	GameOver,
	Cleanup,
	StateChanged,
	NewEnemySpotted,
  XPGained,
	APHighlight,

  ContainerItemPickedUp,
  ContainerItemDiscarded,

  AttackOccured,

  // Panels
  PanelAnimationStart,
  PanelAnimationEnd,

	// Input
	TileClicked,
  SceneUIClicked,
  EmptyClick,

	CameraControlStart,
	CameraControlStop
}
