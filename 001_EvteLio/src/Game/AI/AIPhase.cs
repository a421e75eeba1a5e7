/*
 * Serializable AI phases, in declaration order: placing blips, the hive-mind step, and unit
 * actions.
 */
using System;

namespace Game.AI
{
    [Serializable]
    public enum AIPhase
    {
        PlaceBlips,
        HiveMind,
        Actions
    }
}
