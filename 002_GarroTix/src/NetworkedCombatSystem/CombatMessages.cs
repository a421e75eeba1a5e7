namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// Combat messages
    /// </summary>
    public enum CombatMessages
    {
        /// <summary>
        /// ModelUpdated is 0 and is the only member.
        /// </summary>
        ModelUpdated
    }
}
