/*
 * Kinds of combat, with Single as the default zero value.
 */
using System;

namespace GarroTix.NetworkedCombatSystem
{
    public enum CombatTypes
    {
        Single,
        Multiplayer,
        Consolidation,
        Free,
        Opening2P,
        Simulation,
    }
}
