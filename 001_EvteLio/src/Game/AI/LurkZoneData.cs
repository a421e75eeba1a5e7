using GarroTix.NetworkedCombatSystem.Model;

namespace Game.AI
{
    /// <summary>
    /// The planner's estimate of a lurk place for placing blips.
    /// </summary>
    public class LurkZoneData
    {
        public LurkZoneData(LurkPlace lurkPlace)
        {
            LurkPlace = lurkPlace;
        }

        public LurkPlace LurkPlace { get; private set; }

        public double DistanceToClosestEnemy { get; set; }

        public float Interest { get; set; }

        public double PlaceFactor { get; set; }
    }
}
