namespace GarroTix.Core
{
    /// <summary>
    /// Game Analytics Messages for Events
    /// </summary>
    public enum GAMessages
    {
        /// <summary>
        /// WeaponsSwitched is 0 and is the only event listed.
        /// </summary>
        WeaponsSwitched,
    }
}
