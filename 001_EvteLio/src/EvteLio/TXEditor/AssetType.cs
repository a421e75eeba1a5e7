/*
 * Three editor asset kinds: Inhouse, Markup and Section.
 */
namespace EvteLio.TXEditor
{
    public enum AssetType
    {
        Inhouse,
        Markup,
        Section
    }
}
