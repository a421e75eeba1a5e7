/*
 * Holds settable no-parameter callbacks for selection and deselection.
 */
namespace EvteLio.TXEditor
{
    public interface ISelectable
    {
        Events.NoParams OnSelected { get; set; }
        Events.NoParams OnDeselected { get; set; }
    }
}
