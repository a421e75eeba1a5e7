/*
 * Static helpers that pick tile sets out of a GridModel. They cover neighbour lookup, searches
 * limited to an angle sector, a facing-based sight cone, cone and flamer shapes, a walking-range
 * flood fill and spots next to a position where a blip can be placed. The two recursive searches,
 * SearchTilesInLineOfSight and SearchTilesInRange, share the static s_setBuffer dictionary through
 * TileSearch. That dictionary records the remaining range each tile was explored with. Each search
 * creates the buffer on first use, and constructing a TileSearch clears it, so two such searches
 * must not run interleaved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GarroTix.NetworkedCombatSystem;

namespace PS3
{
    public static class TilemapTools
    {
        /// <summary>
        /// Holds the eight tiles around one tile, with missing ones left null. Get numbers them
        /// clockwise from top: 0 top, 2 right, 4 bottom, 6 left, with the odd indices for the
        /// diagonals between them. Any index outside 0 to 7 throws.
        /// </summary>
        private struct Neighbours
        {
            public SHTileModel top;

            public SHTileModel bottom;

            public SHTileModel right;

            public SHTileModel left;

            public SHTileModel topLeft;

            public SHTileModel topRight;

            public SHTileModel bottomLeft;

            public SHTileModel bottomRight;

            public SHTileModel Get(int index)
            {
                switch (index)
                {
                    case 0:
                        return top;
                    case 1:
                        return topRight;
                    case 2:
                        return right;
                    case 3:
                        return bottomRight;
                    case 4:
                        return bottom;
                    case 5:
                        return bottomLeft;
                    case 6:
                        return left;
                    case 7:
                        return topLeft;
                    default:
                        throw new IndexOutOfRangeException();
                }
            }

            /// <summary>
            /// Always 8, whether or not slots are null, so loops over it must skip nulls themselves
            /// or rely on the callee's null guard.
            /// </summary>
            public int StaticCount => 8;
        }

        /// <summary>
        /// Get returns indices 0 to 5 in field order. An index above 5 throws, while a negative
        /// index falls through and returns null instead.
        /// </summary>
        private struct MovementNeighbours
        {
            public SHTileModel Forward;

            public SHTileModel Backwards;

            public SHTileModel LeftSide;

            public SHTileModel RightSide;

            public SHTileModel LeftDiagonal;

            public SHTileModel RightDiagonal;

            public SHTileModel Get(int index)
            {
                if (index > 5)
                {
                    throw new IndexOutOfRangeException();
                }

                if (index == 0)
                {
                    return Forward;
                }

                if (index == 1)
                {
                    return Backwards;
                }

                if (index == 2)
                {
                    return LeftSide;
                }

                if (index == 3)
                {
                    return RightSide;
                }

                if (index == 4)
                {
                    return LeftDiagonal;
                }

                if (index == 5)
                {
                    return RightDiagonal;
                }

                return null;
            }
        }

        /// <summary>
        /// Pairs a per-search result set with the shared static explored buffer. The result is a
        /// HashSet, so a tile reached by several paths appears once.
        /// </summary>
        public class TileSearch : IEnumerable
        {
            private HashSet<SHTileModel> m_result;

            public int Count => m_result.Count;

            public TileSearch()
            {
                // The buffer is static, so this wipes the explored data of any other search. It
                // also needs CreateBuffer to have run first, which is why both public entry points
                // check s_setBuffer for null before constructing a TileSearch.
                TilemapTools.s_setBuffer.Clear();
                m_result = new HashSet<SHTileModel>();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return m_result.GetEnumerator();
            }

            public void MarkAsExplored(SHTileModel tile, int range)
            {
                TilemapTools.s_setBuffer[tile] = range;
            }

            public void AddToResult(SHTileModel tile)
            {
                m_result.Add(tile);
            }

            /// <summary>
            /// True only if the tile was explored with at least this much range left. Example: a
            /// tile marked with 1 and asked about with 3 gives false, so it is explored again
            /// because more remaining range can reach further tiles. Asked about with 1 or 0, it
            /// gives true.
            /// </summary>
            public bool IsTileExplored(SHTileModel tile, int range)
            {
                int explored;
                return TilemapTools.s_setBuffer.TryGetValue(tile, out explored) && explored >= range;
            }

            public List<SHTileModel> GetResult()
            {
                return m_result.ToList();
            }
        }

        /// <summary>
        /// Maps each tile to the remaining range it was last explored with. Callers mark a tile
        /// only after IsTileExplored returned false, so a stored value only ever grows during one
        /// search.
        /// </summary>
        private static Dictionary<SHTileModel, int> s_setBuffer;

        private static double s_additionalTurnCost = 0.1;

        /// <summary>
        /// The size is only a capacity hint. Calling this again replaces the existing dictionary.
        /// </summary>
        public static void CreateBuffer(int size)
        {
            s_setBuffer = new Dictionary<SHTileModel, int>(size);
        }

        /// <summary>
        /// Collects the orthogonal neighbours in the order top, bottom, left, right. Missing tiles
        /// and tiles that are not SHTileModel are skipped, so the list holds 0 to 4 entries.
        /// </summary>
        private static List<SHTileModel> GetNeighbours(SHTileModel tile, GridModel grid)
        {
            List<SHTileModel> list = new List<SHTileModel>(4);
            SHTileModel top = grid.GetTop(tile) as SHTileModel;
            SHTileModel bottom = grid.GetBottom(tile) as SHTileModel;
            SHTileModel left = grid.GetLeft(tile) as SHTileModel;
            SHTileModel right = grid.GetRight(tile) as SHTileModel;
            if (top != null)
            {
                list.Add(top);
            }

            if (bottom != null)
            {
                list.Add(bottom);
            }

            if (left != null)
            {
                list.Add(left);
            }

            if (right != null)
            {
                list.Add(right);
            }

            return list;
        }

        /// <summary>
        /// Position-based variant: the orthogonal tiles come from compass direction vectors added
        /// to the position, and the diagonals are found from the north and south tiles.
        /// </summary>
        private static Neighbours GetNeighboursStruct(GridModel grid, Vector2 position, bool onlySquareNeighbours)
        {
            Neighbours result = default(Neighbours);
            result.top = grid.GetTile(position + Tools.DirectionToForwardVector(UnitDirections.North)) as SHTileModel;
            result.bottom = grid.GetTile(position + Tools.DirectionToForwardVector(UnitDirections.South)) as SHTileModel;
            result.left = grid.GetTile(position + Tools.DirectionToForwardVector(UnitDirections.West)) as SHTileModel;
            result.right = grid.GetTile(position + Tools.DirectionToForwardVector(UnitDirections.East)) as SHTileModel;
            if (onlySquareNeighbours)
            {
                result.topLeft = null;
                result.topRight = null;
                result.bottomLeft = null;
                result.bottomRight = null;
            }
            else
            {
                // Top is North (J + 1) and left is West (I - 1) here, so the diagonals step along I,
                // which the grid calls top and bottom.
                if (result.top != null)
                {
                    result.topLeft = grid.GetTop(result.top) as SHTileModel;
                    result.topRight = grid.GetBottom(result.top) as SHTileModel;
                }
                else
                {
                    result.topLeft = null;
                    result.topRight = null;
                }

                if (result.bottom != null)
                {
                    result.bottomLeft = grid.GetTop(result.bottom) as SHTileModel;
                    result.bottomRight = grid.GetBottom(result.bottom) as SHTileModel;
                }
                else
                {
                    result.bottomLeft = null;
                    result.bottomRight = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Tile-based variant that works from the grid's own top, bottom, left and right. The
        /// diagonals are taken only from the top and bottom tiles. If either of those is missing,
        /// its two corners stay null even when the corner exists and could be reached through left
        /// or right.
        /// </summary>
        private static Neighbours GetNeighboursStruct(SHTileModel tile, GridModel grid, bool onlySquareNeighbours)
        {
            Neighbours result = default(Neighbours);
            result.top = grid.GetTop(tile) as SHTileModel;
            result.bottom = grid.GetBottom(tile) as SHTileModel;
            result.left = grid.GetLeft(tile) as SHTileModel;
            result.right = grid.GetRight(tile) as SHTileModel;
            if (onlySquareNeighbours)
            {
                result.topLeft = null;
                result.topRight = null;
                result.bottomLeft = null;
                result.bottomRight = null;
            }
            else
            {
                if (result.top != null)
                {
                    result.topLeft = grid.GetLeft(result.top) as SHTileModel;
                    result.topRight = grid.GetRight(result.top) as SHTileModel;
                }
                else
                {
                    result.topLeft = null;
                    result.topRight = null;
                }

                if (result.bottom != null)
                {
                    result.bottomLeft = grid.GetLeft(result.bottom) as SHTileModel;
                    result.bottomRight = grid.GetRight(result.bottom) as SHTileModel;
                }
                else
                {
                    result.bottomLeft = null;
                    result.bottomRight = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Reuses the caller's list: it is cleared, refilled and returned as the same instance.
        /// Unlike the other GetNeighbours overload, it keeps any TileModel without casting to
        /// SHTileModel.
        /// </summary>
        private static List<TileModel> GetNeighbours(SHTileModel tile, GridModel grid, ref List<TileModel> neightbours)
        {
            neightbours.Clear();
            TileModel top = grid.GetTop(tile);
            TileModel bottom = grid.GetBottom(tile);
            TileModel left = grid.GetLeft(tile);
            TileModel right = grid.GetRight(tile);
            if (top != null)
            {
                neightbours.Add(top);
            }

            if (bottom != null)
            {
                neightbours.Add(bottom);
            }

            if (left != null)
            {
                neightbours.Add(left);
            }

            if (right != null)
            {
                neightbours.Add(right);
            }

            return neightbours;
        }

        /// <summary>
        /// Tests whether ang lies in a1..a2 in degrees, inclusive. The wrapping case applies when
        /// the start is in 270..360 and the end in 0..90. For example, 300 to 30 accepts 350 and 10
        /// but rejects 180. Any other pair is treated as a plain interval.
        /// </summary>
        private static bool IsAngleInSector(double a1, double a2, double ang)
        {
            if (a1 >= 270.0 && a2 <= 90.0)
            {
                return ang >= a1 || ang <= a2;
            }

            return ang >= a1 && ang <= a2;
        }

        /// <summary>
        /// Wraps the sum once. For example, 90 + (-45) gives 45, 350 + 30 gives 20 and 0 + (-45)
        /// gives 315. A sum of exactly 360 stays 360, and sums more than one turn out are not fully
        /// reduced.
        /// </summary>
        private static double SumAngles(double a1, double a2)
        {
            double sum = a1 + a2;
            if (sum > 360.0)
            {
                sum -= 360.0;
            }
            else if (sum < 0.0)
            {
                sum += 360.0;
            }

            return sum;
        }

        /// <summary>
        /// Rotates the sector by turnAngle, then tests the bearing from start to end. Example: turn
        /// 90, start -45 and end 45 make the sector 45..135.
        /// </summary>
        private static bool IsInLineOfSight(SHTileModel start, SHTileModel end, double startAngle,
            double endAngle, double turnAngle)
        {
            double angleTo = start.GetAngleTo(end);
            double sectorStart = SumAngles(turnAngle, startAngle);
            double sectorEnd = SumAngles(turnAngle, endAngle);
            return IsAngleInSector(sectorStart, sectorEnd, angleTo);
        }

        /// <summary>
        /// Flood-fills over all eight neighbours. Tiles within box distance range of the start and
        /// inside the rotated sector are collected and expanded. The next tile is taken with
        /// pending.First(), not in queue order.
        /// </summary>
        public static IEnumerable<SHTileModel> GetTilesInSector(GridModel grid, SHTileModel startTile,
            double startAngle, double endAngle, int range, double turnAngle)
        {
            HashSet<SHTileModel> pending = new HashSet<SHTileModel>();
            HashSet<SHTileModel> result = new HashSet<SHTileModel>();
            // Lets one in-range tile outside the sector still expand. The start tile is processed
            // first, so it uses this allowance whenever its own bearing falls outside the sector,
            // which lets the search leave it.
            bool firstOutsideAllowed = true;
            pending.Add(startTile);
            while (pending.Count > 0)
            {
                bool expand = false;
                SHTileModel current = pending.First();
                pending.Remove(current);
                // Tiles out of range, or outside the sector once the allowance is spent, are
                // dropped without expanding. They never enter result, so another neighbour may
                // queue and test them again.
                if (current.GetBoxDistance(startTile) <= range)
                {
                    if (IsInLineOfSight(startTile, current, startAngle, endAngle, turnAngle))
                    {
                        expand = true;
                        result.Add(current);
                    }
                    else if (firstOutsideAllowed)
                    {
                        expand = true;
                        firstOutsideAllowed = false;
                    }
                }

                if (!expand)
                {
                    continue;
                }

                Neighbours neighbours = GetNeighboursStruct(current, grid, onlySquareNeighbours: false);
                for (int i = 0; i < 8; i++)
                {
                    if (neighbours.Get(i) == null)
                    {
                        continue;
                    }

                    // Checking result stops tiles already collected from being queued and expanded
                    // a second time.
                    if (!pending.Contains(neighbours.Get(i)) && !result.Contains(neighbours.Get(i)))
                    {
                        pending.Add(neighbours.Get(i));
                    }
                }
            }

            // The start tile is never part of the returned set, even when it lies inside the
            // sector.
            result.Remove(startTile);
            return result;
        }

        /// <summary>
        /// Entry point for the recursive sector search. It creates the buffer sized by grid.Count
        /// if needed and returns a list. Unlike GetTilesInSector, it keeps the starting tile, and
        /// it limits distance by steps, with a diagonal step counting as one.
        /// </summary>
        public static List<SHTileModel> SearchTilesInLineOfSight(GridModel grid, SHTileModel startingTile,
            double initialAngle,
            double finalAngle, int range, double turnAngle)
        {
            if (s_setBuffer == null)
            {
                CreateBuffer(grid.Count);
            }

            TileSearch currentSearch = new TileSearch();
            SearchTilesInLineOfSight(grid, startingTile, startingTile, initialAngle, finalAngle, range, turnAngle,
                ref currentSearch);
            return currentSearch.GetResult();
        }

        private static void SearchTilesInLineOfSight(GridModel grid, SHTileModel startingTile,
            SHTileModel currentTile, double initialAngle, double finalAngle, int range, double turnAngle,
            ref TileSearch currentSearch)
        {
            // Ends this branch when range is used up, when the neighbour slot was empty, or when
            // the tile was already reached with at least as much range left.
            if (range < 0 || currentTile == null || currentSearch.IsTileExplored(currentTile, range))
            {
                return;
            }

            // Marking happens before the sector test, so tiles outside the sector are also not
            // tested again at the same or smaller range.
            currentSearch.MarkAsExplored(currentTile, range);
            // The start tile is exempt, so the search can begin even when the start's bearing to
            // itself falls outside the sector.
            if (!IsInLineOfSight(startingTile, currentTile, initialAngle, finalAngle, turnAngle) &&
                currentTile != startingTile)
            {
                return;
            }

            currentSearch.AddToResult(currentTile);
            Neighbours neighbours = GetNeighboursStruct(currentTile, grid, onlySquareNeighbours: false);
            // Null slots are passed on and caught by the guard at the top. Each step, diagonal or
            // not, costs 1, so range 2 reaches at most a 5x5 square.
            for (int i = 0; i < neighbours.StaticCount; i++)
            {
                SearchTilesInLineOfSight(grid, startingTile, neighbours.Get(i), initialAngle, finalAngle,
                    range - 1, turnAngle, ref currentSearch);
            }
        }

        /// <summary>
        /// Breadth-first walk over positions starting at initialPosition. Each step moves to the
        /// forward, forward-left and forward-right positions, so the area widens by one tile on
        /// each side per row. visited keeps discovery order, with the initial position first.
        /// </summary>
        public static List<SHTileModel> CalculateTilesInLineOfSight(GridModel grid,
            Vector2 initialPosition, UnitDirections facingDirection)
        {
            Tools.UniqueQueue<Vector2> queue = new Tools.UniqueQueue<Vector2>();
            List<Vector2> visited = new List<Vector2>();
            HashSet<Vector2> explored = new HashSet<Vector2>();
            queue.Enqueue(initialPosition);
            while (queue.Count > 0)
            {
                Vector2 currentPosition = queue.Dequeue();
                if (explored.Contains(currentPosition))
                {
                    continue;
                }

                visited.Add(currentPosition);
                explored.Add(currentPosition);
                // The viewer's own position always expands. Any other position stops expanding
                // when BlocksVision holds, but it stays in visited: it is seen, but sight does not
                // pass through it.
                bool canSeeFurther = currentPosition == initialPosition || !BlocksVision(grid, initialPosition,
                    currentPosition,
                    facingDirection);
                if (!canSeeFurther)
                {
                    continue;
                }

                foreach (Vector2 frontalPosition in SearchFrontalTiles(currentPosition, facingDirection))
                {
                    // IsVisible depends only on the viewer, the candidate and the facing, not on
                    // the tile that found the candidate. So marking a rejected position as
                    // explored is consistent, and that position is never visited.
                    if (IsVisible(grid, initialPosition, frontalPosition, facingDirection))
                    {
                        queue.Enqueue(frontalPosition);
                    }
                    else
                    {
                        explored.Add(frontalPosition);
                    }
                }
            }

            // Entries after the first were all checked by IsVisible to be SHTileModel game tiles.
            // The first entry is whatever the grid holds at initialPosition cast to SHTileModel.
            List<SHTileModel> tiles = new List<SHTileModel>();
            foreach (Vector2 position in visited)
            {
                tiles.Add(grid.GetTile(position) as SHTileModel);
            }

            return tiles;
        }

        private static IEnumerable<Vector2> SearchFrontalTiles(Vector2 position, UnitDirections facingDirection)
        {
            Vector2 forward = position + Tools.DirectionToForwardVector(facingDirection);
            Vector2 forwardLeft = forward + Tools.DirectionToLeftVector(facingDirection);
            Vector2 forwardRight = forward + Tools.DirectionToRightVector(facingDirection);
            return new List<Vector2> { forward, forwardLeft, forwardRight };
        }

        /// <summary>
        /// Reports blocked when the tile, or the tile one step back toward the viewer, is missing.
        /// It also reports blocked when the tile behind is a game tile that blocks sight and the
        /// current tile is not adjacent to the viewer. Otherwise the tile's own line-of-sight
        /// blocking decides. So an obstacle shadows the tile just past it, except right beside the
        /// viewer.
        /// </summary>
        private static bool BlocksVision(GridModel grid, Vector2 initialPosition, Vector2 currentPosition,
            UnitDirections facingDirection)
        {
            SHTileModel tile = grid.GetTile(currentPosition) as SHTileModel;
            Vector2 back = Tools.DirectionToBackVector(facingDirection);
            SHTileModel behindTile = grid.GetTile(currentPosition + back) as SHTileModel;
            if (behindTile == null || tile == null)
            {
                return true;
            }

            if (behindTile.IsGame &&
                behindTile.IsBlockedForLoS(TileAccessFlags.TestUnits) &&
                !Tools.IsAdjacent(initialPosition, currentPosition))
            {
                return true;
            }

            return tile.IsBlockedForLoS(TileAccessFlags.TestUnits);
        }

        private static bool IsVisible(GridModel grid, Vector2 initialPosition, Vector2 currentPosition,
            UnitDirections facingDirection)
        {
            // A missing tile, or one that is not a game tile, is never visible.
            if (!((grid.GetTile(currentPosition) as SHTileModel)?.IsGame ?? false))
            {
                return false;
            }

            // Coordinates are compared after truncation to int. A target sharing a row or column
            // with the viewer gets a straight walk back to the viewer instead of the corner test
            // below.
            if ((int)initialPosition.x == (int)currentPosition.x || (int)initialPosition.y == (int)currentPosition.y)
            {
                return CalculateStraightVisibility(grid, initialPosition, currentPosition, facingDirection);
            }

            Vector2 back = Tools.DirectionToBackVector(facingDirection);
            SHTileModel behindTile =
                grid.GetTile(currentPosition + back) as SHTileModel;
            if (behindTile == null)
            {
                return false;
            }

            // With no tile behind, the target is hidden. A tile behind that is not a game tile or
            // blocks sight hides the target too, unless the target is adjacent to the viewer.
            if (!behindTile.IsGame || behindTile.IsBlockedForLoS(TileAccessFlags.TestUnits))
            {
                if (!Tools.IsAdjacent(initialPosition, currentPosition))
                {
                    return false;
                }
            }

            // Counts blockers among the side, back and back-diagonal positions. Missing tiles
            // don't count, while non-game or blocking tiles do, and at most one blocker still
            // leaves the target visible. For example, a blocking back tile with the side open and
            // the diagonal missing gives 1, so visible. Side and diagonal both blocking give 2, so
            // hidden. The back tile is counted here again even after passing the adjacency check
            // above.
            int blockedCount = 0;
            foreach (Vector2 inverseExpansionPosition in GetInverseExpansionPositions(initialPosition, currentPosition,
                         facingDirection))
            {
                SHTileModel tile = grid.GetTile(inverseExpansionPosition) as SHTileModel;
                if (tile == null || (tile.IsGame &&
                                     !tile.IsBlockedForLoS(TileAccessFlags.TestUnits)))
                {
                    continue;
                }

                blockedCount++;
            }

            return blockedCount <= 1;
        }

        /// <summary>
        /// Returns the side, back and back-diagonal positions next to the target. For North, side
        /// is the right vector when the target's x is greater than the viewer's. East uses greater
        /// y, South uses smaller x and West uses smaller y. Otherwise side is the left vector.
        /// </summary>
        private static IEnumerable<Vector2> GetInverseExpansionPositions(Vector2 initialPosition,
            Vector2 currentPosition, UnitDirections facingDirection)
        {
            Vector2 side;
            switch (facingDirection)
            {
                case UnitDirections.North:
                    side = ((currentPosition.x > initialPosition.x)
                        ? Tools.DirectionToRightVector(facingDirection)
                        : Tools.DirectionToLeftVector(facingDirection));
                    break;
                case UnitDirections.East:
                    side = ((currentPosition.y > initialPosition.y)
                        ? Tools.DirectionToRightVector(facingDirection)
                        : Tools.DirectionToLeftVector(facingDirection));
                    break;
                case UnitDirections.South:
                    side = ((currentPosition.x < initialPosition.x)
                        ? Tools.DirectionToRightVector(facingDirection)
                        : Tools.DirectionToLeftVector(facingDirection));
                    break;
                case UnitDirections.West:
                    side = ((currentPosition.y < initialPosition.y)
                        ? Tools.DirectionToRightVector(facingDirection)
                        : Tools.DirectionToLeftVector(facingDirection));
                    break;
                // For any other direction value, side is zero, so the side position is the target
                // itself and the diagonal is the same as the back position.
                default:
                    side = Vector2.zero;
                    break;
            }

            Vector2 back = Tools.DirectionToBackVector(facingDirection);
            Vector2 sidePosition = currentPosition + side;
            Vector2 backPosition = currentPosition + back;
            Vector2 diagonalPosition = currentPosition + back + side;
            return new List<Vector2> { sidePosition, backPosition, diagonalPosition };
        }

        /// <summary>
        /// Walks from the target back toward the viewer one step at a time and fails if any tile
        /// strictly between them blocks vision. The loop ends only on reaching the viewer or
        /// leaving the grid. So a target that repeated back steps can never reach, such as one
        /// beside the viewer in the same row, gives false.
        /// </summary>
        private static bool CalculateStraightVisibility(GridModel grid, Vector2 initialPosition,
            Vector2 position,
            UnitDirections facingDirection)
        {
            Vector2 back = Tools.DirectionToBackVector(facingDirection);
            Vector2 current = position;
            while (!(initialPosition == current))
            {
                if (!grid.IsWhithinBounds(current))
                {
                    return false;
                }

                if (BlocksVision(grid, initialPosition, current, facingDirection) && initialPosition != current &&
                    position != current)
                {
                    return false;
                }

                current += back;
            }

            return true;
        }

        /// <summary>
        /// Yields one row past the cone, at distance range + 1 with width 2 * range + 1, then the
        /// whole cone. Example for range 1: 3 tiles at distance 2, 3 at distance 1 and the target,
        /// so up to 7 tiles. Evaluated lazily.
        /// </summary>
        public static IEnumerable<SHTileModel> SearchFlamerArea(GridModel grid, SHTileModel targetTile,
            int range, UnitDirections fireDirection)
        {
            foreach (SHTileModel tile in SearchTilesInConeRow(grid, targetTile, range + 1, range, fireDirection))
            {
                yield return tile;
            }

            foreach (SHTileModel tile in SearchTilesInCone(grid, targetTile, range, fireDirection))
            {
                yield return tile;
            }
        }

        /// <summary>
        /// Yields rows from farthest to nearest, ending with the starting tile at range 0, which is
        /// yielded without a null check. Example for range 2: 5 + 3 + 1 = 9 tiles when all exist.
        /// </summary>
        public static IEnumerable<SHTileModel> SearchTilesInCone(GridModel grid, SHTileModel startingTile,
            int range, UnitDirections facingDirection)
        {
            if (range == 0)
            {
                yield return startingTile;
                yield break;
            }

            foreach (SHTileModel tile in SearchTilesInConeRow(grid, startingTile, range, range, facingDirection))
            {
                yield return tile;
            }

            foreach (SHTileModel tile in SearchTilesInCone(grid, startingTile, range - 1, facingDirection))
            {
                yield return tile;
            }
        }

        /// <summary>
        /// Builds the row at distance range ahead with spread positions on each side, yielding up
        /// to 2 * spread + 1 tiles from left to right. Missing tiles and tiles that are not
        /// SHTileModel are skipped. With spread 0 the loop body never runs and only the pivot is
        /// yielded.
        /// </summary>
        private static IEnumerable<SHTileModel> SearchTilesInConeRow(GridModel grid,
            SHTileModel startingTile, int range, int spread,
            UnitDirections facingDirection)
        {
            Vector2 forward = Tools.DirectionToForwardVector(facingDirection);
            Vector2 left = Tools.DirectionToLeftVector(facingDirection);
            Vector2 right = Tools.DirectionToRightVector(facingDirection);
            Vector2 pivotalTile = startingTile.GridPosition + forward * (float)range;
            Vector2 leftmostTile = pivotalTile + left * (float)spread;
            Vector2 rightmostTile = pivotalTile + right * (float)spread;
            // The loop stops before rightmostTile, which is yielded separately below. It ends only
            // if stepping right from leftmostTile lands exactly on rightmostTile.
            for (Vector2 tile = leftmostTile; tile != rightmostTile; tile += right)
            {
                if (grid.GetTile((int)tile.x, (int)tile.y) as SHTileModel != null)
                {
                    yield return grid.GetTile((int)tile.x, (int)tile.y) as SHTileModel;
                }
            }

            if (grid.GetTile((int)rightmostTile.x, (int)rightmostTile.y) as SHTileModel != null)
            {
                yield return grid.GetTile((int)rightmostTile.x, (int)rightmostTile.y) as SHTileModel;
            }
        }

        /// <summary>
        /// Entry point for the walking-range search. It moves in orthogonal steps through game
        /// tiles only, so open ground gives a diamond shape. Range 1 returns up to 5 tiles.
        /// </summary>
        public static IEnumerable<SHTileModel> SearchTilesInRange(GridModel grid,
            SHTileModel initialTile, int range)
        {
            if (s_setBuffer == null)
            {
                CreateBuffer(grid.Count);
            }

            TileSearch currentSearch = new TileSearch();
            SearchTilesInRange(grid, initialTile, range, ref currentSearch);
            return currentSearch.GetResult();
        }

        private static void SearchTilesInRange(GridModel grid, SHTileModel currentTile,
            int range, ref TileSearch currentSearch)
        {
            if (range >= 0 && !(currentTile == null) && !currentSearch.IsTileExplored(currentTile, range))
            {
                currentSearch.MarkAsExplored(currentTile, range);
                // A non-game tile is marked but neither added nor expanded, so it acts as a wall.
                // Diagonal slots are null here and skipped by the check below.
                if (currentTile.IsGame)
                {
                    currentSearch.AddToResult(currentTile);
                    Neighbours neighbours =
                        GetNeighboursStruct(currentTile, grid, onlySquareNeighbours: true);
                    for (int i = 0; i < neighbours.StaticCount; i++)
                    {
                        if (!(neighbours.Get(i) == null))
                        {
                            SearchTilesInRange(grid, neighbours.Get(i), range - 1, ref currentSearch);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the eight neighbours of the position, found with the position-based overload. It
        /// yields those where a unit can be placed and that are accessible from the tile at
        /// position under the object, flame and door tests. Evaluated lazily, and the tile at
        /// position itself is never yielded.
        /// </summary>
        public static IEnumerable<SHTileModel> CalculateAvailableTilesToPlaceBlip(GridModel grid,
            Vector2 position)
        {
            SHTileModel tile = grid.GetTile(position) as SHTileModel;
            Neighbours neighbours = GetNeighboursStruct(grid, position, onlySquareNeighbours: false);
            for (int i = 0; i < neighbours.StaticCount; i++)
            {
                SHTileModel currentNeighbour = neighbours.Get(i);
                // CanPlaceUnit is false for a null neighbour, and the && short-circuits, so
                // IsAccessible is never called on a null neighbour.
                if (CanPlaceUnit(currentNeighbour) && currentNeighbour.IsAccessible(tile,
                        TileAccessFlags.TestObjects | TileAccessFlags.TestFlame | TileAccessFlags.TestDoors))
                {
                    yield return neighbours.Get(i);
                }
            }
        }

        /// <summary>
        /// Needs a non-null game tile that accepts a unit and that the shared AISharedData instance
        /// does not report as in line of sight of a Terminator.
        /// </summary>
        private static bool CanPlaceUnit(SHTileModel tile)
        {
            if (tile != null && tile.IsGame && tile.CanPlaceUnit())
            {
                return !Singleton<AISharedData>.Instance.IsInLineOfSightOfTerminator(tile);
            }

            return false;
        }
    }
}
