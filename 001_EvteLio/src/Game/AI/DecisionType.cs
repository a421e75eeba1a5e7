/*
 * An AI decision either performs an action or passes to the next player.
 */
namespace Game.AI
{
    public enum DecisionType
    {
        Action,
        NextPlayer
    }
}
