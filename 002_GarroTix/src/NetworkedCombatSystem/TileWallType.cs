namespace GarroTix.NetworkedCombatSystem
{
    public enum TileWallType
    {
        /// <summary>
        /// None is 0, so an unset TileWallType field reads as None.
        /// </summary>
        None,
        Solid,
    }
}
