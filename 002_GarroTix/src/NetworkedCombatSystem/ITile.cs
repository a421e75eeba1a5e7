using System;

namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// Interface for tile info of a grid game
    /// </summary>
    public interface ITile
    {
        /// <summary>
        /// i position
        /// </summary>
        int IPos { set; get; }

        /// <summary>
        /// j position
        /// </summary>
        int JPos { set; get; }

        /// <summary>
        /// Id, in case of squared map equals IPos*NumberOfTilesInRow+JPos
        /// </summary>
        int Id { set; get; }

        /// <summary>
        /// Type of tile used to change visual aspect of tile
        /// </summary>
		int Type { set; get; }
    }
}
