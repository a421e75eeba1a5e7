#if !STANDALONE_SERVER
using UnityEngine;
#else
using CityGrid;
#endif

namespace GarroTix.NetworkedCombatSystem
{
    public interface IUnit
    {
        int Id { set; get; }
        int SafeTileId { get; }
        string Name { set; get; }
        int Life { set; get; }

        bool IsDead();
        void SetTileId(int id);
    }
}
