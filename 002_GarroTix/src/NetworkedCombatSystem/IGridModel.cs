namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// Interface for grid models
    /// </summary>
    public interface IGridModel
    {
        /// <summary>
        /// M dimention
        /// </summary>
        int M { set; get; }

        /// <summary>
        /// N dimention
        /// </summary>
        int N { set; get; }

        /// <summary>
        /// Count is read-only, while M and N can both be set. Tiles are reachable by position, by
        /// id, or all at once.
        /// </summary>
        int Count
        {
            get;
        }

        /// <summary>
        /// Get tile by i j indexes
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        ITile GetITile(int i, int j);

        /// <summary>
        /// Get tile by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ITile GetITile(int id);

        ITile[] GetAllITiles();
    }
}
