/*
 * Stores the board as one flat array in row-major order and answers every lookup from it.
 * Coordinates, ids and rounded Vector2 positions all go through the bounds-checked GetTile, which
 * gives null off the board; the neighbour and range queries build on that. Until Init runs the
 * array is empty, so every id lookup gives null. With M = 3 and N = 4, row 2, column 1 has id 9.
 */
namespace GarroTix.NetworkedCombatSystem
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Square grid of M rows by N columns; the tile at row i, column j has id i * N + j.
    /// </summary>
    public class GridModel : IGridModel
    {
        private TileModel[] tiles = new TileModel[0];

        public int M { get; set; }

        public int N { get; set; }

        public int Count
        {
            get { return tiles.Length; }
        }

        public TileModel[] Tiles
        {
            get { return tiles; }
        }

        public void Init(int m, int n, Type tileType)
        {
            M = m;
            N = n;
            tiles = new TileModel[m * n];
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    // tileType needs a parameterless constructor and must derive from TileModel,
                    // or the cast throws.
                    TileModel tile = (TileModel)Activator.CreateInstance(tileType);
                    tile.IPos = i;
                    tile.JPos = j;
                    tile.Id = i * n + j;
                    tiles[tile.Id] = tile;
                }
            }
        }

        public TileModel GetTile(int id)
        {
            if (id < 0 || id >= tiles.Length)
            {
                return null;
            }
            return tiles[id];
        }

        public TileModel GetTile(int i, int j)
        {
            // Both coordinates are checked, because the flat index alone would wrap: with N = 4,
            // (0, 5) would land on id 5, row 1, column 1.
            if (i < 0 || j < 0 || i >= M || j >= N)
            {
                return null;
            }
            return tiles[i * N + j];
        }

        public TileModel GetTile(Vector2 position)
        {
            // x is taken as the row and y as the column, each rounded to the nearest integer;
            // Mathf.RoundToInt rounds halves to even, so 2.5 gives 2.
            return GetTile(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y));
        }

        public bool IsWhithinBounds(Vector2 position)
        {
            return GetTile(position) != null;
        }

        public TileModel GetTop(TileModel tile)
        {
            return GetTile(tile.IPos - 1, tile.JPos);
        }

        public TileModel GetBottom(TileModel tile)
        {
            return GetTile(tile.IPos + 1, tile.JPos);
        }

        public TileModel GetLeft(TileModel tile)
        {
            return GetTile(tile.IPos, tile.JPos - 1);
        }

        public TileModel GetRight(TileModel tile)
        {
            return GetTile(tile.IPos, tile.JPos + 1);
        }

        /// <summary>
        /// Tiles whose Distance to the given tile is at most range, the tile itself included.
        /// </summary>
        public TileModel[] FindTilesInRange(TileModel tile, int range)
        {
            List<TileModel> res = new List<TileModel>();
            // The scan covers the square of side 2 * range + 1 around the tile and keeps tiles
            // within Distance, as TileModel defines it; GetTile skips positions off the board.
            for (int i = tile.IPos - range; i <= tile.IPos + range; i++)
            {
                for (int j = tile.JPos - range; j <= tile.JPos + range; j++)
                {
                    TileModel other = GetTile(i, j);
                    if (other != null && tile.Distance(other) <= range)
                    {
                        res.Add(other);
                    }
                }
            }
            return res.ToArray();
        }

        public void ClearTileData()
        {
            foreach (TileModel tile in tiles)
            {
                tile.ClearTileData();
            }
        }

        public static double SquarePointDistance(TileModel a, TileModel b)
        {
            int di = a.IPos - b.IPos;
            int dj = a.JPos - b.JPos;
            return Math.Sqrt(di * di + dj * dj);
        }

        public ITile GetITile(int i, int j)
        {
            return GetTile(i, j);
        }

        public ITile GetITile(int id)
        {
            return GetTile(id);
        }

        public ITile[] GetAllITiles()
        {
            return tiles;
        }
    }
}
