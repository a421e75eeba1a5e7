namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// None is 0, the default of an unset field. Faction1 and Faction2 follow as 1 and 2.
    /// </summary>
    public enum UnitFaction
    {
        /// <summary>
        /// UnitFaction gets changed at runtime when on battle so it is not enough
        /// to keep track of current faction. This was introduced to get the faction of
        /// the unit... as it was originally done.
        /// </summary>
        None,
        Faction1,
        Faction2
    }
}
