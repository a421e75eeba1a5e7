/*
 * Enumerates combat action kinds; NUMBER_OF_TYPES equals 10, the count of entries before it.
 */
namespace GarroTix.NetworkedCombatSystem.Model
{
	public enum ActionType { JAM, MOVE, REVEAL, KILL, FLAMER, KILL_CLOSE, DIAGONAL_KILL, ASSAULT_CANNON, ASSAULT_CANNON_OVERWATCH, VERY_CLOSE_KILL, NUMBER_OF_TYPES, NONE}
}
