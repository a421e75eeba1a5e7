/// <summary>
/// Triggers that start processing before or after a GUI transition, or stop it.
/// </summary>
public enum GUITransitions
{
	StartBeforeProcessing,
	StartAfterProcessing,
	StopProcessing
}
