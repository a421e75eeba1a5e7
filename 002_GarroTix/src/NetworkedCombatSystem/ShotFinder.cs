/*
 * Decides whether a straight line of fire between two grid tiles is blocked by walls. The line
 * joins the tile centres (i + 0.5, j + 0.5); MayIShoot walks each grid line it crosses, using GetI
 * and GetJ to find the tile at each crossing, and tests that tile's wall. Crossings that land
 * exactly on a grid corner skip that test and are judged by TestIntersectionPoints from the walls
 * meeting there, and TestCorner then checks walls around the two end tiles.
 */
using System;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
    public class ShotFinder
    {
        private static ShotFinder instance;

        public ShotFinder()
        {
        }

        public static ShotFinder Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ShotFinder();
                }

                return instance;
            }
        }

        public bool MayIShoot(int i1, int j1, int i2, int j2)
        {
            GameModel model = GameModel.Instance;
            // Swapping the endpoints makes j1 <= j2, so the j loops only count upward; i may still
            // run either way.
            if (j1 > j2)
            {
                int tmp = i1;
                i1 = i2;
                i2 = tmp;
                tmp = j1;
                j1 = j2;
                j2 = tmp;
            }

            bool onPoint;
            // i - index (Horizontal)
            // j - index (Vertical)
            for (int j = j1; j < j2; j++)
            {
                // Finds the column where the line crosses y = j + 1; on an exact corner the wall
                // check is left to TestIntersectionPoints.
                int i = GetI(i1, j1, i2, j2, j, out onPoint);
                // check right wall.      
                if (!onPoint && GetVerticalWall(i, j, 1, model))
                {
                    return false; // has wall on the way            
                }
            }

            if (i2 > i1)
            {
                for (int i = i1; i < i2; i++)
                {
                    int j = GetJ(i1, j1, i2, j2, i, out onPoint);
                    // check bottom wall.                 
                    if (!onPoint && GetHorizontalWall(i, j, 1, model))
                    {
                        return false; // has wall on the way
                    }
                }
            }
            else
            {
                // For a line running toward smaller i, crossings are at x = i and the other side
                // of each tile is tested (side 0 instead of 2).
                for (int i = i1; i > i2; i--)
                {
                    int j = GetJ(i1, j1, i2, j2, i, out onPoint);
                    // check top wall.                 
                    if (!onPoint && GetHorizontalWall(i, j, -1, model))
                    {
                        return false; // has wall on the way
                    }
                }
            }

            if (!TestIntersectionPoints(i1, j1, i2, j2, model))
            {
                return false;
            }

            if (!TestCorner(i1, j1, i2, j2, model))
            {
                return false;
            }

            return true;
        }

        public bool TestIntersectionPoints(int i1, int j1, int i2, int j2, GameModel model)
        {
            bool onPoint;

            // Each corner the line passes through lies on some row boundary j + 1 with j1 <= j <
            // j2, so scanning j alone finds them all; a line with j1 == j2 runs at y = j + 0.5 and
            // meets none.
            for (int j = j1; j < j2; j++)
            {
                int i = GetI(i1, j1, i2, j2, j, out onPoint);
                if (onPoint && !TestIntersectionOnePoint(i1, j1, i2, j2, i, j + 1, model))
                {
                    return false;
                }
            }

            return true;
        }

        public bool TestIntersectionOnePoint(int i1, int j1, int i2, int j2, int point_i, int point_j, GameModel model)
        {
            bool ru = GetWallInPoint(point_i, point_j, 0, model);
            bool rd = GetWallInPoint(point_i, point_j, 1, model);
            bool ld = GetWallInPoint(point_i, point_j, 2, model);
            bool lu = GetWallInPoint(point_i, point_j, 3, model);

            int count = (ru ? 1 : 0) + (rd ? 1 : 0) + (ld ? 1 : 0) + (lu ? 1 : 0);

            // At most one wall at the corner lets the line through; three or four always block.
            if (count == 0 || count == 1)
            {
                return true;
            }

            if (count == 3 || count == 4)
            {
                return false;
            }

            // With exactly two walls, an opposite pair blocks in every direction, while an
            // adjacent pair blocks depending on whether i rises along the line.
            if (ru && ld)
            {
                return false;
            }

            if (rd && lu)
            {
                return false;
            }

            if (i2 > i1)
            {
                if (ru && lu)
                {
                    return false;
                }

                if (rd && ld)
                {
                    return false;
                }
            }
            else
            {
                if (ru && rd)
                {
                    return false;
                }

                if (lu && ld)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Numbers 0 and 2 read side 1 of tiles (k - 1, p - 1) and (k, p - 1); 1 and 3 read side 2
        /// of tiles (k - 1, p) and (k - 1, p - 1); any other number gives false.
        /// </summary>
        public bool GetWallInPoint(int k, int p, int number, GameModel model)
        {
            if (number == 0)
            {
                return GetVerticalWall(k - 1, p - 1, 1, model);
            }

            if (number == 2)
            {
                return GetVerticalWall(k, p - 1, 1, model);
            }

            if (number == 1)
            {
                return GetHorizontalWall(k - 1, p, 1, model);
            }

            if (number == 3)
            {
                return GetHorizontalWall(k - 1, p - 1, 1, model);
            }

            return false;
        }

        /// <summary>
        /// With i rising, the start tile blocks when walled on sides 1 and 2 and the end tile on
        /// sides 3 and 0; otherwise start uses 1 and 0 and end uses 3 and 2. A shot at its own tile
        /// takes the second branch.
        /// </summary>
        private bool TestCorner(int i1, int j1, int i2, int j2, GameModel model)
        {
            if (i2 > i1)
            {
                if (GetVerticalWall(i2, j2, -1, model) && GetHorizontalWall(i2, j2, -1, model))
                {
                    return false;
                }

                if (GetVerticalWall(i1, j1, 1, model) && GetHorizontalWall(i1, j1, 1, model))
                {
                    return false;
                }
            }
            else
            {
                if (GetVerticalWall(i2, j2, -1, model) && GetHorizontalWall(i2, j2, 1, model))
                {
                    return false;
                }

                if (GetVerticalWall(i1, j1, 1, model) && GetHorizontalWall(i1, j1, -1, model))
                {
                    return false;
                }
            }

            return true;
        }

        public int GetJ(int i1, int j1, int i2, int j2, int i, out bool intersectInPoint)
        {
            double j;
            {
                // y=ax+b
                double x1 = i1 + 0.5; // point1
                double x2 = i2 + 0.5; // points2

                double y1 = j1 + 0.5;     // point1
                double y2 = j2 + 0.5;     // points2

                double x;
                if (i2 > i1)
                {
                    x = i + 1.0;
                }
                else
                {
                    x = i;
                }

                // Line through the two centres evaluated at x. Example: from (0,0) to (2,1), slope
                // is 0.5; i = 0 gives x = 1, y = 0.75, row 0; i = 1 gives x = 2, y = 1.25, row 1.
                // MayIShoot calls this only with i1 != i2, so x2 - x1 is nonzero.
                double y = y1 + (((y2) - (y1)) * (x - x1) / (x2 - x1));

                double f = Math.Floor(y);

                // A value within 1e-5 above a whole number counts as hitting a grid line exactly.
                if (Math.Abs(y - f) < 1e-5)
                {
                    intersectInPoint = true;
                }
                else
                {
                    intersectInPoint = false;
                }

                j = y;
            }

            return (int)j;
        }

        public int GetI(int i1, int j1, int i2, int j2, int j, out bool intersectInPoint)
        {
            double i;
            {
                // y=ax+b
                double x1 = i1 + 0.5; // point1
                double x2 = i2 + 0.5; // points2

                double y1 = j1 + 0.5;      // point1
                double y2 = j2 + 0.5;      // points2

                double y;
                if (j2 > j1)
                {
                    y = j + 1;
                }
                else
                {
                    y = j;
                }

                // Mirror of GetJ with the axes swapped. Example: from (0,0) to (1,1) with j = 0, y
                // = 1 gives x = 1.0, so the result is 1 with intersectInPoint true.
                double x = x1 + (((y) - (y1)) * (x2 - x1) / (y2 - y1));

                double f = Math.Floor(x);

                if (Math.Abs(x - f) < 1e-5)
                {
                    intersectInPoint = true;
                }
                else
                {
                    intersectInPoint = false;
                }

                i = x;
            }

            return (int)i;
        }

        private bool GetVerticalWall(int i, int j, int dj, GameModel model)
        {
            TileModel tile = model.GetTile(i, j);
            if (tile == null)
            {
                // Off-grid positions count as walled, which blocks any line that reaches them.
                return true;
            }

            // dj > 0 reads side 1, otherwise side 3; GetHorizontalWall likewise reads side 2 or
            // side 0 by the sign of di.
            bool res = dj > 0
                           ? tile.TestWall(1)
                           : tile.TestWall(3);
            return res;
        }

        private bool GetHorizontalWall(int i, int j, int di, GameModel model)
        {
            TileModel tile = model.GetTile(i, j);
            if (tile == null)
            {
                return true;
            }

            bool res = di > 0
                           ? tile.TestWall(2)
                           : tile.TestWall(0);
            return res;
        }
    }
}
