/*
 * A downloadable content item with a name, a description and an Apply method.
 */
namespace Game.Model.DLC
{
    public interface IDLCItem
    {
        void Apply();

        string Name { get; }
        string Description { get; }
    }
}
