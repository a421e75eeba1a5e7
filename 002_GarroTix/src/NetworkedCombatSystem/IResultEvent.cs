/*
 * Takes an action and returns a boolean result from handling it.
 */
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem
{
    public interface IResultEvent
    {
        bool HandleEvent(IAction action);
    }
}
