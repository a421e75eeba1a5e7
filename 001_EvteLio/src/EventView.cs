using GarroTix.NetworkedCombatSystem;

/// <summary>
/// Shows one kind of result event. The EventManager picks the view named after the event
/// ("XEvent" is shown by "XEventView"); the view reports the end with
/// CombatViewMessages.EventProcessingFinished.
/// </summary>
public abstract class EventView
{
	public abstract void HandleEvent(IAction action, IResultEvent e);
}
