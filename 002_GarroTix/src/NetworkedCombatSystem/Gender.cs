namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// Gender for you ;)
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Male is 0, so an unset Gender field reads as Male.
        /// </summary>
        Male,
        Female
    }
}
