namespace GarroTix.NetworkedCombatSystem
{
    public enum UnitControllerType
    {
        /// <summary>
        /// None is 0, so an unset UnitControllerType field reads as None.
        /// </summary>
        None,
        Player,
        AI
    }
}
