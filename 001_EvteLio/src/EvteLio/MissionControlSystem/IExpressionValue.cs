/*
 * A float-valued expression operand that also redeclares ToString.
 */
namespace EvteLio.MissionControlSystem
{
    public interface IExpressionValue
    {
        float Value { get; set; }

        string ToString();
    }
}
