/// <summary>
/// Implemented by GUI parts that can lay out their elements on demand.
/// </summary>
public interface IGUIAlign
{
    void AlignElements();
}
