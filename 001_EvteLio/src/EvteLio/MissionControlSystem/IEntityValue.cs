/*
 * An entity that carries a float Value and a one-parameter change callback.
 */
namespace EvteLio.MissionControlSystem
{
    public interface IEntityValue : IEntity
    {
        float Value { get; set; }

        EvteLio.TXEditor.Events.OneParam OnValueChanged { get; set; }
    }
}
