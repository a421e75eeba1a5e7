/*
 * Shot checks by tile: both overloads reduce to the two tiles' IPos and JPos and ask the shared
 * ShotFinder instance, the unit overload starting from the unit's SafeTile.
 */
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
    public static class WeaponHelper
    {
        #region public members

        public static bool IsShotPossible(GameUnit unit, TileModel tileModel)
        {
            bool shotPossible = IsShotPossible(unit.SafeTile, tileModel);
            return shotPossible;
        }

        public static bool IsShotPossible(TileModel tile1, TileModel tile2)
        {
            return ShotFinder.Instance.MayIShoot(tile1.IPos, tile1.JPos, tile2.IPos, tile2.JPos);
        }

        #endregion
    }
}
