namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// Player relation enum
    /// </summary>
    public enum PlayerRelation
    {
        /// <summary>
        /// Me is 0, so an unset PlayerRelation field reads as Me.
        /// </summary>
        Me,
        Friend,
        Enemy
    }
}
