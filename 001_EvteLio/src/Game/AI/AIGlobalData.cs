using System;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.AI
{
    /// <summary>
    /// The AI's state for the mission, kept in the model (and saved with it): the plan's phase and
    /// the distance caches keyed by tile id.
    /// </summary>
    [Serializable]
    public class AIGlobalData
    {
        private Dictionary<int, double> distanceCache = new Dictionary<int, double>();
        private Dictionary<int, double> attackZoneDistanceCache = new Dictionary<int, double>();

        public static AIGlobalData Instance
        {
            get { return SHModel.Instance.AIData; }
        }

        public AIPhase Phase { get; set; }

        public Dictionary<int, double> DistanceCache
        {
            get { return distanceCache; }
        }

        public Dictionary<int, double> AttackZoneDistanceCache
        {
            get { return attackZoneDistanceCache; }
        }
    }
}
