/*
 * Names the game moments at which a mission trigger can fire.
 */
namespace EvteLio.MissionControlSystem
{
    public enum TriggerType
    {
        OnMissionStart,
        OnSpaceMarineTurnStart,
        OnTyranidTurnStart,
        OnTurnsEnd,
        OnAfterAction,
        OnMove
    }
}
