#if !SERVER
using UnityEngine;
#else
using CityGrid;
#endif

namespace GarroTix.NetworkedCombatSystem
{
    public interface IAction
    {
        /// <summary>
        /// Execute called on server
        /// </summary>
        void Execute();

        /// <summary>
        /// Execute called from a parent IAction
        /// </summary>
        void ExecuteNested();

        Player Sender
        {
            get;
        }

        GameUnit Unit
        {
            get;
        }

        bool AllowsOtherPlayerTurn();
    }
}
