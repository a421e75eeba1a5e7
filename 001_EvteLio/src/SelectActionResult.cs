/// <summary>
/// Outcome of selecting an action: selected, deselected, or refused.
/// </summary>
public enum SelectActionResult
{
    Selected, Deselected, Refused
}
