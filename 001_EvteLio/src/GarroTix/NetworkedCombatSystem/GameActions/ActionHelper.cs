/*
 * Singleton of helpers for actions and AI. It estimates the distance from a tile to the nearest
 * Faction1 unit or attack-zone tile, collects the tiles seen by player units, tests line of sight
 * on the grid, and provides binomial probability math. The distance helpers read every value from
 * BakedTilesData, so that data must be baked or loaded first. The LoS test walks the grid step by
 * step and asks CheckLoSAccessibility about each step, optionally caching step results in a
 * dictionary the caller owns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.AI;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
	/// <summary>
	/// Utilities
	/// </summary>
	public class ActionHelper
	{
		private static ActionHelper instance = null;
		/// <summary>
		/// Created lazily on first access.
		/// </summary>
		public static ActionHelper Instance
		{
			get
			{
				if (instance == null)
					instance = new ActionHelper();

				return instance;
			}
		}

		// needed for some AI utilities
		public double EstimateDistanceToClosestMarine(SHTileModel tile, bool aiMode)
		{
			// no player units yet
			if ((SHModel.Instance.GetAliveConsciousGameUnits(UnitFaction.Faction1).Count == 0))
				return Int32.MaxValue;

			// Starts at 32767 and is returned unchanged when every candidate is skipped. With
			// aiMode the candidates are SHPlan's precomputed EnemyUnits, otherwise the live
			// Faction1 list. No alive conscious Faction1 units gives Int32.MaxValue, and an empty
			// precomputed list in aiMode gives 0 with an error logged.
			float closestDistance = 32767;

			if ((aiMode == true) && (SHPlan.Instance.EnemyUnits.Count == 0))
			{
				Debugger.LogError("No player units pre-calculated !");
				return 0;
			}
			List<SHUnit> units = (aiMode) ? SHPlan.Instance.EnemyUnits : new List<SHUnit>((SHUnit[])SHModel.Instance.GetAliveUnitsForFaction(UnitFaction.Faction1).ToArray(typeof(SHUnit)));

			// Free, object, dead and unconscious units are skipped, and the smallest baked
			// distance to the rest is kept.
			foreach (SHUnit unit in units)
			{
				if (unit.IsFree())
					continue;

				if (unit.ObjectUnit)
					continue;

				if (unit.IsDead())
					continue;

				if (!unit.Conscious)
					continue;

				SHTileModel unitTile = unit.SafeTile;
				double currentDistance = BakedTilesData.Instance.GetDistance(tile, unitTile);
				if (currentDistance < closestDistance)
					closestDistance = (float)currentDistance;
			}


			return closestDistance;
		}

		// needed for some AI utilities
		public double EstimateDistanceToClosestAttackZone(SHTileModel tile)
		{
			// Attack zones count only in single games with planned attack zones; otherwise
			// Int32.MaxValue signals that there is none.
			if (SHModel.Instance.CurrentGameType != GameType.Single)
				return Int32.MaxValue;

			if (SHPlan.Instance.HasAttackZones == false)
				return Int32.MaxValue;

            // A tile inside an attack zone returns 0.5, which is below any positive baked
            // distance, since those are whole numbers.
            if (TileIsAttackZone(tile))
                return 0.5;

			// Otherwise the smallest baked distance to any tile of any AttackZone is returned, or
			// 32767 if none is closer.
			float closestDistance = 32767;

            foreach (EvteLio.MissionControlSystem.ZoneEntity zone in SHModel.Instance.Zones)
			{
				if (zone.AIType != AIZoneType.AttackZone)
					continue;

				foreach (SHTileModel unitTile in zone.Tiles)
				{
					double currentDistance = BakedTilesData.Instance.GetDistance(tile, unitTile);
                    if (currentDistance < closestDistance)
                        closestDistance = (float)currentDistance;
                }
			}

			return closestDistance;
		}

		private bool TileIsAttackZone(SHTileModel tile)
		{
            EvteLio.MissionControlSystem.ZoneEntity z = tile.GetAIZone();
		    return (z != null && z.AIType == AIZoneType.AttackZone);
		}

        public Dictionary<int, SHTileModel> GetMarinesLosTiles()
        {
            // Overload that ignores no unit.
            return GetMarinesLosTiles(null);
        }

        public Dictionary<int, SHTileModel> GetMarinesLosTiles(SHUnit ignoreUnit)
        {
            // Keyed by tile id, so a tile seen by several non-free player units appears once;
            // ignoreUnit is passed on to GetLoSTiles.
            Dictionary<int, SHTileModel> losTiles = new Dictionary<int, SHTileModel>();

            IEnumerable<SHUnit> units = Singleton<PS3.AISharedData>.Instance.PlayerUnits;

            foreach (SHUnit unit in units)
            {
                if (unit.IsFree())
                    continue;

                ArrayList tiles = unit.GetLoSTiles(ignoreUnit);
                foreach (SHTileModel tile in tiles)
                    losTiles[tile.Id] = tile;
            }

            return losTiles;
        }

        /// <summary>
        /// Test LoS
        /// http://www.redblobgames.com/grids/line-drawing.html
        /// </summary>
        public bool SHLoSCheck(SHTileModel tile1, SHTileModel tile2, SHUnit ignoreUnit, ref Dictionary<int, bool> cachedTiles)
        {
            // optimization - ladders has free line of sight
            if (tile1.IsLadder(tile2))
            {
                // Tiles joined by a ladder are treated as visible without walking the line.
                return true;
            }

            if (tile1.Id == tile2.Id)
            {
                // A tile always sees itself.
                return true;
            }

            // Bresenham-style walk in which error tracks which axis lags behind, and the deltas
            // are doubled to keep steps in integers. Example from (0,0) to (2,1): error starts at
            // 1, so x steps to (1,0) and error becomes -1. Then y steps to (1,1) and error becomes
            // 3, and finally x steps to (2,1), the end tile.
            int delta_x = Math.Abs(tile1.IPos - tile2.IPos);
            int delta_y = Math.Abs(tile1.JPos - tile2.JPos);

            int x = tile1.IPos;
            int y = tile1.JPos;

            int x_inc = (tile2.IPos > tile1.IPos) ? 1 : -1;
            int y_inc = (tile2.JPos > tile1.JPos) ? 1 : -1;

            int error = delta_x - delta_y;

            delta_x *= 2;
            delta_y *= 2;

            // go horizontal or vertical
            SHTileModel currenTile = null;
            SHTileModel nextTile = null;

            while (true)
            {
                currenTile = SHModel.Instance.GetTile(x, y);

                if (error > 0)
                {
                    x += x_inc;
                    error -= delta_y;
                }
                else if (error < 0)
                {
                    y += y_inc;
                    error += delta_x;
                }
                else // <- should be corner-to-corner
                {
                    x += x_inc;
                    y += y_inc;
                    // Adding delta_x - delta_y applies both single-axis error updates at once, so
                    // CheckLoSAccessibility receives a diagonal step.
                    error += delta_x - delta_y;
                }

                nextTile = SHModel.Instance.GetTile(x, y);

				bool visibility = false;

				// The step key combines both tile ids. Steps into the end tile are never read from
				// or written to the cache, because CheckLoSAccessibility treats the end tile
				// differently. A null cache turns caching off.
				int cacheId = currenTile.Id * 4096 + nextTile.Id;
				bool endTile = (nextTile.Id == tile2.Id);

				if (endTile || cachedTiles == null || !cachedTiles.TryGetValue(cacheId, out visibility))
				{
					// test access
					visibility = CheckLoSAccessibility(currenTile, nextTile, tile2, ignoreUnit);
					
					if (cachedTiles != null && !endTile)
					{
						// add to cache
						cachedTiles[cacheId] = visibility;
					}
				}

                // The walk stops at the first blocked step.
                if (visibility == false)
                {
                    return false;
                }

                // reached
                if (endTile) 
                    break;
            }
            
            return true;
        }

        /// <summary>
        /// Check LoS accessibility between tiles
        /// </summary>
        private bool CheckLoSAccessibility(SHTileModel tile1, SHTileModel tile2, SHTileModel endTile, SHUnit ignoreUnit)
        {
			// Checks one step. A step into an air duct always blocks, while flames and LoS
			// blockers such as units count only on tiles before the end tile, so a target standing
			// on a flamed or occupied tile can still be seen.
			bool isEndTile = (tile2.Id == endTile.Id);

			// flamed - no LoS
			if (tile2.Flamed && !isEndTile)
                return false;

            // air duct - no LoS
            if (tile2.IsAirDuct)
                return false;

            // if both coordinates do not differ, then we have to do two checks for corner-to-corner visibility
            int delta_x = Math.Abs(tile1.IPos - tile2.IPos);
            int delta_y = Math.Abs(tile1.JPos - tile2.JPos);

            // A straight step is blocked by a wall on that side of tile1. A diagonal step, where
            // the deltas are equal, has no single wall to test, so TestCornerTilesAccess decides.
            if (delta_x != delta_y)
            {
                int wall_nr = tile1.GetWallNumber(tile2);
                if (tile1.TestWall(wall_nr) == true)
                {
                    return false;
                }

                if ((!isEndTile) && (tile2.IsBlockedForLoS(TileAccessFlags.TestUnits, ignoreUnit) == true))
                {
                    return false;
                }
            }
            else
            {
                if ((!isEndTile) && (tile2.IsBlockedForLoS(TileAccessFlags.TestUnits, ignoreUnit) == true))
                {
                    return false;
                }

                // is corner-corner visibility blocked
                if (SHTileModel.TestCornerTilesAccess(tile1, tile2, TileAccessFlags.TestUnits, ignoreUnit) == false)
                {
                    return false;
                }
            }

            return true;
        }

		#region Math functions

		/// <summary>
		/// Binomial probability of exactly m successes in n trials with success chance p, computed
		/// as C(n,m) times p to the m times (1-p) to the n-m. Example: m=1, n=2, p=0.5 gives 2 *
		/// 0.5 * 0.5 = 0.5. It returns 0 when m &gt; n.
		/// </summary>
		public double Bernulli(int m, int n, double p)
		{
			if (m > n)
				return 0;

			double c = Combinations(m, n);

			return c * Math.Pow(p, m) * Math.Pow((1-p), n-m);
		}

		private int Combinations(int m, int n)
		{
			if (m > n) return 0;
			// Computed in int arithmetic, which holds for n up to 12, since 13! exceeds the int
			// range.
			return Factorial(n) / (Factorial(m) * Factorial(n - m));
		}

		private int Factorial(int n)
		{
			return (n <= 1) ? 1 : Factorial(n - 1) * n;
		}

		public static int RoundToInt(double d)
		{
			// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
			return Convert.ToInt32(Math.Round(d));
		}
		#endregion
	}
}
