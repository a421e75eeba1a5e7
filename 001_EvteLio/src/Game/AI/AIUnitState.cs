/*
 * Serializable behaviour states for an AI unit, including Blip and Disabled.
 */
using System;

namespace Game.AI
{
    [Serializable]
    public enum AIUnitState
    {
        Disabled,
        Enraged,
        Normal,
        Defensive,
        Regroupe,
        Blip
    }
}
