/// <summary>
/// Item of a list driven by the scroll list controller.
/// </summary>
public interface IScrollListItem
{
    /// <summary>
    /// mainIndex is the controller's current index and i is this item's index. fixedAjustment
    /// selects fixed adjustment.
    /// </summary>
    void AjustView(ScrollListController controller, int mainIndex, int i, bool fixedAjustment);
}
