/*
 * Zone kinds for the AI: none, an interest zone, or an attack zone.
 */
namespace Game.AI
{
    public enum AIZoneType
    {
        None,
        InterestZone,
        AttackZone
    }
}
