namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// Types of Combat State
    /// </summary>
    public enum CombatState
    {
        /// <summary>
        /// Challenge is 0, so an unset CombatState field reads as Challenge.
        /// </summary>
        Challenge,
        Game,
        Draw,
        Finished
    }
}
