/*
 * Precomputes the walking distance between every pair of game tiles of the current grid as a
 * square matrix of shorts, and saves it to or loads it from a per-level binary resource. Bake
 * first gives each game tile a dense index, then runs a path search from each tile and records the
 * AP cost of every reached tile. Unreached pairs keep Int16.MaxValue. GetDistance maps both tile
 * ids through the index and reads the matrix, so Bake or Load must have run for the current level.
 * The file holds a count and two matrix sizes, then id and index pairs, then the matrix row by
 * row, all as unsigned 16-bit values.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using System.IO;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
	// bake distances for tiles
    public class BakedTilesData
    {
        private static BakedTilesData instance;
        /// <summary>
        /// Indexed by dense tile index rather than tile id; the row is the start tile and the
        /// column the destination.
        /// </summary>
        private short[,] tileDistances;
        /// <summary>
        /// Maps tile id to its row and column index in tileDistances.
        /// </summary>
        private Dictionary<int, int> tileIndexes = new Dictionary<int, int>();

        private BakedTilesData()
        {
        }

        public static BakedTilesData Instance
        {
            get
            {
                if (instance == null)
                    instance = new BakedTilesData();

                return instance;
            }
        }
        
        public void Bake()
        {
            // The search budget is four times the sum of the grid dimensions, for example 40 for a
            // 4 by 6 grid; tiles beyond that budget stay unreached.
            int maxAP = 4 * (SHModel.Instance.Grid.M + SHModel.Instance.Grid.N);
            BuildIndexes();

            foreach (int tileId in tileIndexes.Keys)
            {
                SHTileModel tile = SHModel.Instance.GetTile(tileId);

                Dictionary<int, GamePathNode> resultNodes;
                PathHelper.Instance.SearchForTiles(tile, null, maxAP, UnitDirections.None, false, null, out resultNodes);

                // create distances info from nodes
                CreateDistancesInfo(tile, resultNodes);
            }

            // Logged size in bytes, at two per entry of the count by count matrix.
            Debugger.LW("Tiles data baked ! The size is: " + (tileIndexes.Count * tileIndexes.Count * 2));
        }

		public short GetDistance(SHTileModel tile1, SHTileModel tile2)
		{
			// A null tile, or an id with no index, which lands in the catch, yields
			// Int16.MaxValue, the same value as an unreachable pair.
			if (tile1 == null)
			{
				Debug.LogError("BakedTilesData: tile1 cannot be null !");
				return Int16.MaxValue;
			}
			if (tile2 == null)
			{
                Debug.LogError("BakedTilesData: tile2 cannot be null !");
                return Int16.MaxValue;
            }

			try
			{
				int i = tileIndexes[tile1.Id];
				int j = tileIndexes[tile2.Id];

				return tileDistances[i, j];
			}
			catch(Exception e)
			{
				Debug.LogError("Exception in getting distance from tile: " + tile1.Dump() + " to " + tile2.Dump() + " ==> " + e.Message + " " + e.StackTrace);
				return Int16.MaxValue;
			}
		}

        /// <summary>
        /// Save levelName-dist.bytes
        /// </summary>
        public void Save(string levelName)
        {
            // Writes into Resources/Data/Levels under Application.dataPath, the location Load
            // reads through Resources.Load, and FileMode.Create replaces any existing file.
            string pathToResources = UnityEngine.Application.dataPath;
            string path = pathToResources + "/Resources/Data/Levels/" + levelName + "-dist.bytes";
            using (BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create)))
            {
                // index tiles
                writer.Write((ushort) tileIndexes.Count);   // tileIndexes
                writer.Write((ushort)tileDistances.GetLength(0));     // N 
                writer.Write((ushort)tileDistances.GetLength(1));     // M

                foreach (var pair in tileIndexes)
                {
                     // Ids and indexes are written as ushort, so both must stay below 65536 to
                     // read back unchanged.
                     writer.Write((ushort)pair.Key); // true index
                     writer.Write((ushort)pair.Value); // dict value
                }

                // write values 
                for (int i = 0; i < tileDistances.GetLength(0); i++)
                {
                    for (int j = 0; j < tileDistances.GetLength(1); j++)
                    {
                        // Shorts are written as ushort and read back with a cast to short, which
                        // keeps the bit pattern, so Int16.MaxValue round-trips as 32767.
                        writer.Write((ushort)tileDistances[i, j]); 
                    }
                }
            }
        }

        /// <summary>
        /// Loads + parse levelName-dist.bytes
        /// </summary>
        public bool Load(string levelName)
        {
            // Old data is dropped first, so a failed load never leaves the previous level's
            // distances in place.
            bool loaded = false;

            tileIndexes.Clear();
            tileDistances = null;

            string assetName = "Data/Levels/" + levelName + "-dist";
            TextAsset asset = Resources.Load<TextAsset>(assetName);

            if (asset == null)
            {
                Debug.LogError("BakedTilesData:Load => Could not load BakedTileData file: " + assetName);
                return false;
            }

            byte[] data = asset.bytes;

            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
                {
                    // first values is distance stuff matrix size
                    int count = reader.ReadUInt16();
                    int n = reader.ReadUInt16();
                    int m = reader.ReadUInt16();

                    // Zero sizes are logged but the reads still run, and the method then returns
                    // false.
                    if (count > 0 && n > 0 && m > 0)
                    {
                        loaded = true;
                    }
                    else
                    {
                        Debug.LogError("BakedTilesData:Load => BakedTileData error or empty: " + assetName);
                    }

                    // load indexes
                    tileIndexes = new Dictionary<int, int>(count + 1);

                    for (int c = 0; c < count; c++)
                    {
                        int true_index = reader.ReadUInt16();
                        int dict_value = reader.ReadUInt16();
                        tileIndexes[true_index] = dict_value;
                    }

                    // load distances
                    tileDistances = new short[n, m];
                    for (int i = 0; i < n; i++)
                    {
                        for (int j = 0; j < m; j++)
                        {
                            tileDistances[i, j] = (short)reader.ReadUInt16();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Debug.LogError("BakedTilesData:Load => " + levelName + ": " + ex.ToString());
                return false;
            }

            return loaded;
        }

        public void Remove()
        {
            // Drops the singleton so the next Instance access creates an empty one.
            instance = null;
        }

        #region Private helpers

        /// <summary>
        /// Creates indexes for iterating from 0 to NxM
        /// </summary>
        private void BuildIndexes()
        {
            // Only tiles with IsGame get an index, numbered 0, 1, 2 and onward in grid order. The
            // matrix is then allocated count by count and holds zeros until each row is baked.
            int count = 0;
            tileIndexes.Clear();

            // build indexes
            foreach (SHTileModel tileModel in SHModel.Instance.Grid.Tiles)
            {
                if (!tileModel.IsGame)
                    continue;

                tileIndexes[tileModel.Id] = count;
                count++;
            }

            // build dist array
            tileDistances = new short[count, count];

        }

        /// <summary>
        /// Creates distances info from path nodes
        /// </summary>
        private void CreateDistancesInfo(SHTileModel tile, Dictionary<int, GamePathNode> nodes)
        {
            // Each row is first filled with Int16.MaxValue so unreached tiles read as far away.
            // Then each reached node's AP is written, where Convert.ToInt16 throws if an AP
            // exceeds 32767. Finally the start tile is forced to 0.
            int tileIndex = tileIndexes[tile.Id];

            for (int i = 0; i < tileIndexes.Count; i++)
            {
                tileDistances[tileIndex, i] = Int16.MaxValue;
            }

            foreach (int tileId in nodes.Keys)
            {
				int tileIndex2 = tileIndexes[tileId];

				tileDistances[tileIndex, tileIndex2] = System.Convert.ToInt16(nodes[tileId].AP);
            }

			// setup myself as zero
			tileDistances[tileIndex, tileIndex] = 0;
        }
        #endregion
    }
}
