/// <summary>
/// Interface to communicate the incremental index returned by the scrollist controller itself.
/// </summary>
public interface IScrollListDispatcher
{
    /// <summary>
    /// Receives the incremental index produced by the scroll list controller.
    /// </summary>
    void CurrentIndex(int index);
}
