/*
 * Pairs an integer ID with a kill count; the constructor only stores the two given values.
 */
using GarroTix.Achievements;
using GarroTix.Core;
using EvteLio.SpaceHulk.Achievements;

namespace EvteLio.SpaceHulk.Achievements
{
    public class UnitKillCount
    {
        public int ID;
        public int Kills;

        public UnitKillCount(int id, int kills)
        {
            ID = id;
            Kills = kills;
        }
    }
}
