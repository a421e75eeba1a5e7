/*
 * Arithmetic and comparison operators for mission expressions, with None first.
 */
namespace EvteLio.MissionControlSystem
{
    public enum Operator
    {
        None,
        Add,
        Subtract,
        Multiply,
        Divide,
        Equal,
        LessThan,
        GreaterThan,
        EqualTest,
        NotEqual
    }
}
