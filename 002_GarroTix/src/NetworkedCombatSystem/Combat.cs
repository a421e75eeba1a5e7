namespace GarroTix.NetworkedCombatSystem
{
    using GarroTix.NetworkedCombatSystem.Model;

    /// <summary>
    /// Static entry to the running combat: the model that is set here and the services it holds.
    /// </summary>
    public static class Combat
    {
        private static readonly object actionLocker = new object();
        private static readonly System.Random random = new System.Random();

        public static GameModel Model { get; set; }

        public static ActionResolver ActionResolver
        {
            get { return Model.ActionResolverInstance; }
        }

        public static TurnController TurnController
        {
            get { return Model.TurnControllerInstance; }
        }

        public static PlayerManager PlayerManager
        {
            get { return Model.PlayerManagerInstance; }
        }

        public static CombatState State
        {
            get { return Model.State; }
        }

        public static CombatTypes CombatType
        {
            get { return Model.CombatType; }
        }

        public static System.Random Random
        {
            get { return random; }
        }

        /// <summary>
        /// Network id of this machine; a local game has none.
        /// </summary>
        public static string NodeId { get; set; }

        public static object ActionLocker
        {
            get { return actionLocker; }
        }
    }
}
