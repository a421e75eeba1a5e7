using System;
using System.Collections;
using System.Collections.Generic;
using EvteLio;
using EvteLio.MissionControlSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem
{
    /// <summary>
    /// Adds walls, fire, object units, zones and ladder links between floors to SquareTileModel.
    /// Most checks here compare cells by reference, as in destTile == this or upTile == destTile.
    /// </summary>
    public class SHTileModel : SquareTileModel
    {
        /// <summary>
        /// Unlike Flamed or FlameType, these flags are plain fields and do not pass through
        /// SaveTileData.
        /// </summary>
        private bool isGame;
        private bool isAirDuct;
        private bool isExitZone;

        /// <summary>
        /// Indexed by wall number. The constructor adds West, North, East, South in that order, so
        /// walls[0..3] match GetWallNumber and GetTileThroughWall. Code reads walls[num] directly,
        /// so the list must keep exactly this order.
        /// </summary>
        protected List<TileWall> walls;
        private int floor;
        /// <summary>
        /// Links to the cell on the floor above or below. Any non-null link makes this a ladder
        /// cell. Linked cells count as one step apart and as mutually reachable, whatever their
        /// coordinates.
        /// </summary>
        private SHTileModel upTile;
        private SHTileModel downTile;
        /// <summary>
        /// Zones this cell belongs to, in the order AddZone received them. GetZone and GetAIZone
        /// return the first match in that order.
        /// </summary>
        private List<ZoneEntity> zones = new List<ZoneEntity>();

        public SHTileModel()
        {
            walls = new List<TileWall>();
            walls.Add(new TileWall(UnitDirections.West));
            walls.Add(new TileWall(UnitDirections.North));
            walls.Add(new TileWall(UnitDirections.East));
            walls.Add(new TileWall(UnitDirections.South));
            meta = new MetaObjectsContainer(this);
        }

        public Vector2 GridPosition
        {
            get { return new Vector2(iPos, jPos); }
        }


        public new SHTileData TileData
        {
            // Null when tileData is not an SHTileData. The persisted properties below call
            // AssertTileData before dereferencing it.
            get { return tileData as SHTileData; }
        }

        /// <summary>
        /// Reads and writes go to TileData rather than to a field. Each write calls SaveTileData at
        /// once, so setting several of these properties saves several times.
        /// </summary>
        protected bool flamed
        {
            get
            {
                AssertTileData();
                return TileData.Flamed;
            }
            set
            {
                AssertTileData();
                TileData.Flamed = value;
                SaveTileData();
            }
        }

        public FlameType FlameType
        {
            get
            {
                AssertTileData();
                return TileData.FlameType;
            }
            set
            {
                AssertTileData();
                TileData.FlameType = value;
                SaveTileData();
            }
        }

        /// <summary>
        /// Within this class, only PoseObjectUnit and RemoveObjectUnit write this value. Both
        /// recompute the movement and sight blocks afterwards; a bare assignment would skip that
        /// step.
        /// </summary>
        protected SHUnit objectUnit
        {
            get
            {
                AssertTileData();
                return TileData.ObjectUnit;
            }
            set
            {
                AssertTileData();
                TileData.ObjectUnit = value;
                SaveTileData();
            }
        }

        public SHUnit UnitToDeploy
        {
            get
            {
                AssertTileData();
                return TileData.UnitToDeploy;
            }
            set
            {
                AssertTileData();
                TileData.UnitToDeploy = value;
                SaveTileData();
            }
        }

        public ZoneTile ZoneTile { get; set; }

        public bool IsGame
        {
            get { return isGame; }
            set { isGame = value; }
        }

        public bool IsAirDuct
        {
            get { return isAirDuct; }
            set { isAirDuct = value; }
        }

        public bool Flamed
        {
            get { return flamed; }
            set { flamed = value; }
        }

        public bool IsExitZone
        {
            get { return isExitZone; }
            set { isExitZone = value; }
        }

        public GridTile View
        {
            get
            {
                // Returns null when no GameManager exists. Otherwise the view cell is looked up by
                // Id in the manager's grid.
                if (GameManager.Instance == null)
                {
                    return null;
                }
                return GameManager.Instance.Grid.GetTile(Id);
            }
        }

        public List<TileWall> Walls { get { return walls; } }

        /// <summary>
        /// Null both when no unit stands here and when the base unit is not an SHUnit.
        /// </summary>
        public new SHUnit Unit { get { return base.Unit as SHUnit; } }

        #region Общее

        // Проверка прохода между тайлами.
        public override bool IsAccessible(TileModel dest, int accessFlags)
        {
            // Casts the generic arguments to the SH types and hands off to the typed overload,
            // which holds all the rules.
            var destTile = dest as SHTileModel;
            var access = (TileAccessFlags)accessFlags;
            return IsAccessible(destTile, access);
        }

        // Проверка прохода между тайлами.
        public bool IsAccessible(SHTileModel destTile, TileAccessFlags access)
        {
            // The flags only choose which optional tests run. Wall and corner geometry is tested
            // whatever the flags are.
            bool testFlame = (access & TileAccessFlags.TestFlame) == TileAccessFlags.TestFlame;
            bool testUnits = (access & TileAccessFlags.TestUnits) == TileAccessFlags.TestUnits;
            bool testObjects = (access & TileAccessFlags.TestObjects) == TileAccessFlags.TestObjects;
            bool testDoors = (access & TileAccessFlags.TestDoors) == TileAccessFlags.TestDoors;

            // Stepping into fire is refused only from a cell that is not burning. A move between
            // two burning cells passes this test.
            if (testFlame && destTile.Flamed && !Flamed)
            {
                return false;
            }

            if (testDoors && destTile.moveBlockedByDoor)
            {
                return false;
            }

            if (testObjects && destTile.moveBlockedByObject)
            {
                return false;
            }

            // These flag tests run before the same-cell check below. So, with TestUnits set, an
            // occupied cell is reported as inaccessible from itself.
            if (testUnits && !destTile.IsEmpty())
            {
                return false;
            }

            int deltaI = destTile.IPos - IPos;
            int deltaJ = destTile.JPos - JPos;

            if (destTile == this)
            {
                // Стоим на одном тайле.
                return true;
            }

            // Ladder links are tested before adjacency, so a linked cell is reachable whatever its
            // coordinate delta.
            if (IsLadder(destTile))
            {
                // Проходим по шахте лифта.
                return true;
            }

            // Example: from (3,3) to (5,4) deltaI is 2, so the cells are not neighbours and access
            // is refused.
            if (Math.Abs(deltaI) > 1 || Math.Abs(deltaJ) > 1)
            {
                // Тайлы не соседние.
                return false;
            }

            // An orthogonal step needs this cell's wall toward dest and dest's wall back toward
            // this cell to both be passable. Moving east from (2,2) to (3,2) tests wall 2 here and
            // wall 0 there.
            if (deltaI == 0 || deltaJ == 0)
            {
                // Тайл находится по горизонтали или вертикали - тест стен.
                return !GetWallLocked(destTile) && !destTile.GetWallLocked(this);
            }

            // Диагональный проход проверяется отдельно.
            return TestCornerTilesAccess(this, destTile, access, null);
        }

        /// <summary>
        /// Проверяет, может ли эта клетка быть препятствием для линии огня и направления взгляда.
        /// </summary>
        public bool IsBlockedForLoS(TileAccessFlags access, SHUnit ignoreUnit = null)
        {
            if (isAirDuct)
            {
                // Проходы вентиляции всегда препятствия для всего.
                return true;
            }

            // Operator precedence groups the result as: object block, or fire when TestFlame is
            // set, or an occupant when TestUnits is set. An occupant counts only if it is not
            // ignoreUnit and is conscious or dormant; any other occupant does not block.
            bool testFlame = (access & TileAccessFlags.TestFlame) == TileAccessFlags.TestFlame;
            bool testUnits = (access & TileAccessFlags.TestUnits) == TileAccessFlags.TestUnits;
            return (LosBlockedByObject || testFlame && Flamed ||
                testUnits && !IsEmpty(ignoreUnit) && (Unit.Conscious || Unit.Dormant));
        }

        /// <summary>
        /// Объект, стоящий на тайле.
        /// </summary>
        public SHUnit ObjectUnit
        {
            get
            {
                return objectUnit;
            }
        }

        /// <summary>
        /// ObjectUnit, если у него есть логика сервочерепа.
        /// </summary>
        public SHUnit AttackableObjectUnit
        {
            // Yields the standing object only when it carries servo-skull logic. Any other object,
            // or no object, gives null.
            get
            {
                SHUnit unit = objectUnit;
                if (unit == null)
                {
                    return null;
                }
                if (unit.ServoSkullLogic == null)
                {
                    return null;
                }
                return unit;
            }
        }

        public int Floor
        {
            get { return floor; }
            set { floor = value; }
        }

        /// <summary>
        /// Возвращает расстояние между тайлами с учетом переходов на другие этажи.
        /// </summary>
        /// <param name="tile1">Тайл 1.</param>
        /// <param name="tile2">Тайл 2.</param>
        public static double GetDifferentFloorTilesDistance(SHTileModel tile1, SHTileModel tile2)
        {
            // Distance is built as: walk from tile1 to its nearest ladder cell, cross the ladder
            // link at no cost, then walk on the other floor to tile2. Example: a ladder 3 from
            // tile1 whose linked cell is 4 from tile2 gives 7. If the linked cell is tile2 itself,
            // the result is 3.
            double distanceToLadder;
            SHTileModel ladderTile = GetClosestLadder(tile1, out distanceToLadder);
            double distanceOnLevel = 0;

            // The up link is preferred. The down link is used only when the ladder has no up link.
            SHTileModel floorTile = ladderTile.UpTile ?? ladderTile.DownTile;

            if (floorTile.Id != tile2.Id)
            {
                distanceOnLevel = GridModel.SquarePointDistance(floorTile, tile2);
            }

            return distanceToLadder + distanceOnLevel;
        }

        /// <summary>
        /// A ladder cell is its own nearest ladder at distance 0. Otherwise every grid cell is
        /// scanned. The strict &lt; keeps the first ladder found in Grid.Tiles order on ties. With
        /// no ladder at all, the result is null and distance stays double.MaxValue.
        /// </summary>
        private static SHTileModel GetClosestLadder(SHTileModel tile, out double distance)
        {
            distance = 0;
            if (tile.IsLadder())
            {
                return tile;
            }

            distance = double.MaxValue;
            SHTileModel result = null;

            foreach (SHTileModel ladderTile in SHModel.Instance.Grid.Tiles)
            {
                if (ladderTile.Id == tile.Id)
                {
                    continue;
                }

                if (!ladderTile.IsLadder())
                {
                    continue;
                }

                double newDistance = GridModel.SquarePointDistance(ladderTile, tile);

                if (newDistance < distance)
                {
                    distance = newDistance;
                    result = ladderTile;
                }
            }

            return result;
        }

        public SHTileModel DownTile
        {
            get { return downTile; }
            set { downTile = value; }
        }

        public SHTileModel UpTile
        {
            get { return upTile; }
            set { upTile = value; }
        }

        /// <summary>
        /// Является ли тайл лестничной клеткой.
        /// </summary>
        public bool IsLadder()
        {
            return upTile != null || downTile != null;
        }

        /// <summary>
        /// True when destTile is the cell linked above or below. Other methods here use this to
        /// treat such a pair as one step apart and directly passable.
        /// </summary>
        public bool IsLadder(SHTileModel destTile)
        {
            return upTile == destTile || downTile == destTile;
        }

        #region Объекты

        // Выставить объект на тайл.
        public void PoseObjectUnit(SHUnit unit)
        {
            // Refuses, with a logged error and no change, when an object already stands here or
            // the unit is not flagged as an object. An existing object is never replaced.
            if (objectUnit != null)
            {
                Debug.LogError("This tile (" + Dump() + ") already have object unit: " + objectUnit.Dump());
                return;
            }
            if (!unit.ObjectUnit)
            {
                Debug.LogError("This unit is not an object unit: " + unit.Dump());
                return;
            }
            objectUnit = unit;
            // The unit gets its tile id before the blocks are recomputed; that recomputation reads
            // ObjectUnit.
            unit.SetTileId(Id);
            RecalculateObjectBlocks();
        }

        // Убрать объект с тайла.
        public void RemoveObjectUnit(SHUnit unit)
        {
            // Only the object currently standing here can be removed. Its tile id is then reset to
            // -1 and the blocks are recomputed without it.
            if (objectUnit != unit)
            {
                Debug.LogError("This tile (" + Dump() + ") doesn't have this object unit: " + unit.Dump());
                return;
            }
            objectUnit = null;
            unit.SetTileId(-1);
            RecalculateObjectBlocks();
        }

        /// <summary>
        /// Clears fire on this cell, saving it through tile data. Then unjams flame on every door
        /// that GetAdjoiningDoors finds around the cell.
        /// </summary>
        public void ClearFlamedState()
        {
            flamed = false;
            var levelObjects = GetAdjoiningDoors();
            foreach (SHDoor unit in levelObjects)
            {
                unit.UnjamFlame();
            }
        }

        /// <summary>
        /// Returns the first zone that is a T or derives from it, checked in insertion order, or
        /// null when none matches.
        /// </summary>
        public T GetZone<T>() where T : ZoneEntity
        {
            foreach (var zone in zones)
            {
                var zoneSpecific = zone as T;
                if (zoneSpecific != null)
                {
                    return zoneSpecific;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first zone with an AI type other than None, or null. A cell in several AI
        /// zones reports only the earliest one added.
        /// </summary>
        public ZoneEntity GetAIZone()
        {
            foreach (var zone in zones)
            {
                if (zone.AIType != Game.AI.AIZoneType.None)
                {
                    return zone;
                }
            }
            return null;
        }

        // Дополнительная блокировка для сервочерепов и объектов, блокирующих движение.
        public override void RecalculateObjectBlocks()
        {
            // Runs the base calculation first; the code after it only ever sets flags to true. A
            // servo skull with Field above 0 blocks both movement and sight. Any other object with
            // BlockMovement blocks movement only.
            base.RecalculateObjectBlocks();
            if (ObjectUnit != null && ObjectUnit.ServoSkullLogic != null && ObjectUnit.ServoSkullLogic.Field > 0)
            {
                moveBlockedByObject = true;
                losBlockedByObject = true;
            }
            else if (ObjectUnit != null && ObjectUnit.BlockMovement)
            {
                moveBlockedByObject = true;
            }
        }

        // Проверка, блокирует ли стена выстрел.
        public override bool TestWall(int wallNum)
        {
            // A shot through wall wallNum is blocked when any of these holds: this cell's wall
            // blocks shots, there is no cell beyond (grid edge), or the neighbour's wall facing
            // back blocks shots. GetWallNumber(this), called on the neighbour, yields the opposite
            // wall, so wall 2 here is checked against wall 0 there.
            bool testWall = GetWall(wallNum).IsShotBlocker();
            SHTileModel testTile = GetTileThroughWall(wallNum);
            testWall = testWall || (testTile == null || testTile.GetWall(testTile.GetWallNumber(this)).IsShotBlocker());
            return testWall;
        }

        public bool HasDoor()
        {
            SHDoor door = GetLevelObject<SHDoor>();
            return door != null;
        }

        public SHDoor GetDoor()
        {
            return GetLevelObject<SHDoor>();
        }

        public TileWall GetWall(int num)
        {
            // Indexes walls directly, so num must be 0 to 3 in West, North, East, South order.
            return walls[num];
        }

        // Возвращает двери, относящиеся к этому тайлу.
        public List<SHDoor> GetAdjoiningDoors()
        {
            // For each direction except None, looks at the neighbouring cell that way. Its door is
            // kept when the door faces that direction or the opposite one. So a door in the cell
            // to the north that faces east is not included.
            List<SHDoor> doors = new List<SHDoor>();
            foreach (UnitDirections direction in Enum.GetValues(typeof(UnitDirections)))
            {
                if (direction == UnitDirections.None)
                {
                    continue;
                }

                SHTileModel tile = GetTileInDirection(direction);

                if (tile == null)
                {
                    continue;
                }

                SHDoor door = tile.GetDoor();

                if (door == null)
                {
                    continue;
                }

                if (door.Direction == direction || door.Direction == GetOppositeDirection(direction))
                {
                    doors.Add(door);
                }
            }
            return doors;
        }

        /// <summary>
        /// Проверяет, есть ли рядом с тайлом доступный юнит указанной фракции.
        /// </summary>
        public bool IsAdjacentToUnit(UnitFaction faction)
        {
            // GetNeighbours returns a fresh list, so adding ladder links here does not affect
            // other callers. A neighbour counts only if a unit of the faction stands on it and it
            // is reachable with no flags. Walls and the corner rule alone decide reachability;
            // fire, doors and objects are ignored.
            ArrayList neighbours = GetNeighbours();

            if (UpTile != null && !neighbours.Contains(UpTile))
            {
                neighbours.Add(UpTile);
            }

            if (DownTile != null && !neighbours.Contains(DownTile))
            {
                neighbours.Add(DownTile);
            }

            foreach (SHTileModel tile in neighbours)
            {
                if (tile.IsEmpty())
                {
                    continue;
                }

                if (tile.Unit.Faction != faction)
                {
                    continue;
                }

                if (IsAccessible(tile, TileAccessFlags.None))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Treats a cell occupied only by ignoreUnit as empty. With ignoreUnit null, this is plain
        /// IsEmpty. IsBlockedForLoS uses it to skip a given unit.
        /// </summary>
        public bool IsEmpty(SHUnit ignoreUnit)
        {
            if (ignoreUnit == null)
            {
                return IsEmpty();
            }

            if (!IsEmpty())
            {
                SHUnit unit = Unit;
                if (unit == ignoreUnit)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// True when any zone of this cell restricts shots into it with this weapon. A cell with no
        /// zones never restricts.
        /// </summary>
        public bool IsRestrictedForShotsIn(SHWeapon weapon)
        {
            foreach (var zone in zones)
            {
                if (zone.IsRestrictedForShotsIn(weapon))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same rule for shots fired out of this cell: a single restricting zone is enough.
        /// </summary>
        public bool IsRestrictedForShotsOut(SHWeapon weapon)
        {
            foreach (var zone in zones)
            {
                if (zone.IsRestrictedForShotsOut(weapon))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Here one permissive zone is enough. Returns true if any zone allows empty-tile shots
        /// with this weapon, and false when the cell has no zones.
        /// </summary>
        public bool IsEmptyTileShotsAllowed(SHWeapon weapon)
        {
            foreach (var zone in zones)
            {
                if (zone.IsEmptyTileShotsAllowed(weapon))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sample extraction is possible if any zone of this cell allows it.
        /// </summary>
        public bool IsExtractionZone()
        {
            foreach (var zone in zones)
            {
                if (zone.CanExtractSample)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A unit can be placed only on a cell with no unit, no fire, and no movement block from an
        /// object or a door. Walls and zones are not considered.
        /// </summary>
        public bool CanPlaceUnit()
        {
            return IsEmpty() && !Flamed
                && !MoveBlockedByObject && !MoveBlockedByDoor;
        }

        /// <summary>
        /// Blip placement rules, in order. Any standing object forbids it. An air duct then allows
        /// it, whatever the sightlines or adjacency. Otherwise the cell must be outside the given
        /// line-of-sight set, keyed by tile Id, and must not be next to a reachable Faction1 unit.
        /// </summary>
        public bool CanPlaceBlip(Dictionary<int, SHTileModel> marineLosTiles)
        {
            if (ObjectUnit != null)
            {
                return false;
            }

            if (isAirDuct)
            {
                return true;
            }

            SHTileModel localTile;
            if (marineLosTiles.TryGetValue(Id, out localTile))
            {
                return false;
            }

            if (IsAdjacentToUnit(UnitFaction.Faction1))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same rules as the dictionary overload, but the sight list is searched linearly by id,
        /// costing one pass per call.
        /// </summary>
        public bool CanPlaceBlip(List<SHTileModel> marineLosTiles)
        {
            if (ObjectUnit != null)
            {
                return false;
            }

            if (isAirDuct)
            {
                return true;
            }

            SHTileModel localTile = marineLosTiles.Find(i => i.id == this.Id);
            if (localTile != null)
            {
                return false;
            }

            if (IsAdjacentToUnit(UnitFaction.Faction1))
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Duplicate zones are ignored, so a zone added twice is still checked only once.
        /// </summary>
        public void AddZone(ZoneEntity zone)
        {
            if (!zones.Contains(zone))
            {
                zones.Add(zone);
            }
        }

        #region Преобразование координат

        public int GetWallNumber(SHTileModel destTile)
        {
            int deltaI = destTile.IPos - IPos;
            int deltaJ = destTile.JPos - JPos;
            int num = 0;
            if (deltaJ == 0)
            {
                if (deltaI > 0)
                {
                    num = 2;
                }
                else
                {
                    num = 0;
                }
            }
            else if (deltaJ > 0)
            {
                num = 1;
            }
            else
            {
                num = 3;
            }
            return num;
        }

        /// <summary>
        /// Bearing in degrees, measured clockwise from +J: North 0, East 90, South 180, West 270.
        /// The result ranges from 0 up to, but not including, 360. The same cell gives 0.
        /// </summary>
        public double GetAngleTo(SHTileModel tile)
        {
            int deltaI = tile.IPos - IPos;
            int deltaJ = tile.JPos - JPos;

            if (deltaI == 0 && deltaJ == 0)
            {
                // Точно в этой точке.
                return 0;
            }

            if (deltaI == 0)
            {
                // По вертикали.
                return deltaJ > 0 ? 0 : 180;
            }

            if (deltaJ == 0)
            {
                // По горизонтали.
                return deltaI > 0 ? 90 : 270;
            }

            // rate is |deltaI|/|deltaJ|, so atan(rate) is the angle away from the J axis.
            // Examples: (+1,+1) gives 45, (+1,-1) gives 135, (-1,-1) gives 225, (-1,+1) gives 315,
            // and (+2,+1) gives about 63.4.
            double rate = Math.Abs(deltaI) / Convert.ToDouble(Math.Abs(deltaJ));
            double rad2deg = 180 / Math.PI;

            if (deltaI > 0 && deltaJ > 0)
            {
                return Math.Atan(rate) * rad2deg;
            }

            if (deltaI > 0 && deltaJ < 0)
            {
                return 180 - Math.Atan(rate) * rad2deg;
            }

            if (deltaI < 0 && deltaJ < 0)
            {
                return Math.Atan(rate) * rad2deg + 180;
            }

            return 360 - Math.Atan(rate) * rad2deg;
        }

        /// <summary>
        /// Collects every other cell within box distance range whose bearing lies between
        /// startAngle and endAngle, after both are rotated by turnAngle. Every grid cell is
        /// visited, so the work grows with the grid size rather than with the range.
        /// </summary>
        public ArrayList GetTilesInSector(SHModel model, double startAngle, double endAngle, int range, double turnAngle)
        {
            ArrayList tilesInSector = new ArrayList();

            foreach (SHTileModel tile in model.Grid.Tiles)
            {
                if (tile == this)
                {
                    continue;
                }

                if (tile.GetBoxDistance(this) > range)
                {
                    continue;
                }

                double angle = GetAngleTo(tile);
                // Rotation wraps through SumAngles. For example, turnAngle 0 with -45 and 45 gives
                // 315 and 45, which AngleInSector treats as a sector across 0.
                double realStartAngle = SumAngles(turnAngle, startAngle);
                double realEndAngle = SumAngles(turnAngle, endAngle);
                if (AngleInSector(realStartAngle, realEndAngle, angle))
                {
                    tilesInSector.Add(tile);
                }
            }

            return tilesInSector;
        }

        /// <summary>
        /// A 90-degree cone, 45 degrees either side of the angle GetDirectionAngle gives for dir,
        /// taken over the shared model.
        /// </summary>
        public ArrayList GetTilesInSector(int range, UnitDirections dir)
        {
            double turnAngle = GetDirectionAngle(dir);
            return GetTilesInSector(SHModel.Instance, -45, 45, range, turnAngle);
        }

        /// <summary>
        /// Like the sector scan, but for one cell and with no range limit. The cell itself always
        /// counts as inside.
        /// </summary>
        public bool IsTileInSector(SHTileModel tile, double startAngle, double endAngle, double turnAngle)
        {
            if (tile == this)
            {
                return true;
            }

            double angle = GetAngleTo(tile);
            double realStartAngle = SumAngles(turnAngle, startAngle);
            double realEndAngle = SumAngles(turnAngle, endAngle);
            return AngleInSector(realStartAngle, realEndAngle, angle);
        }

        #region Расстояние между точками

        /// <summary>
        /// Chebyshev distance: diagonal steps cost the same as straight ones, so (2,3) to (5,4) is
        /// max(3,1) = 3. A ladder-linked cell is always 1 away.
        /// </summary>
        public override int GetBoxDistance(TileModel t)
        {
            var destTile = t as SHTileModel;

            if (IsLadder(destTile))
            {
                return 1;
            }

            int deltaI = Math.Abs(destTile.IPos - IPos);
            int deltaJ = Math.Abs(destTile.JPos - JPos);
            return Math.Max(deltaI, deltaJ);
        }

        public override double GetRealDistance(TileModel t)
        {
            throw new NotImplementedException("Real distance not implemented");
        }

        #endregion

        /// <summary>
        /// Steps one cell from here in the direction GetDirection gives toward tile, via
        /// GetTileInDirection.
        /// </summary>
        public SHTileModel GetNeighbourTo(SHTileModel tile)
        {
            UnitDirections dir = GetDirection(tile);
            return GetTileInDirection(dir);
        }

        /// <summary>
        /// North is +J and East is +I. Any direction other than the four cardinal ones, None
        /// included, yields this cell. Callers here check the result for null.
        /// </summary>
        public SHTileModel GetTileInDirection(UnitDirections dir)
        {
            SHModel model = SHModel.Instance;
            switch (dir)
            {
                case UnitDirections.West:
                    return model.GetTile(IPos - 1, JPos);
                case UnitDirections.East:
                    return model.GetTile(IPos + 1, JPos);
                case UnitDirections.North:
                    return model.GetTile(IPos, JPos + 1);
                case UnitDirections.South:
                    return model.GetTile(IPos, JPos - 1);
                default:
                    return this;
            }
        }

        // Возвращает тайлы перед юнитом.
        public ArrayList Get3FacingTiles(UnitDirections dir)
        {
            // Returns the cell ahead first, then its neighbours in the two perpendicular
            // directions. Example: facing North from (5,5) gives (5,6), (4,6), (6,6). The list is
            // empty if the cell ahead is off the grid; absent side cells are simply left out.
            ArrayList tiles = new ArrayList();
            SHTileModel firstTile = GetTileInDirection(dir);
            if (firstTile == null)
            {
                return tiles;
            }
            tiles.Add(firstTile);
            List<UnitDirections> perpDirections = GetPerpDirections(dir);
            foreach (UnitDirections perpDir in perpDirections)
            {
                SHTileModel tile = firstTile.GetTileInDirection(perpDir);
                if (tile != null)
                {
                    tiles.Add(tile);
                }
            }
            return tiles;
        }

        /// <summary>
        /// True only for diagonal neighbours one step away on both axes. Ladder links never count
        /// as corners.
        /// </summary>
        public bool IsCorner(SHTileModel destTile)
        {
            if (IsLadder(destTile))
            {
                return false;
            }

            int deltaI = Math.Abs(destTile.IPos - IPos);
            int deltaJ = Math.Abs(destTile.JPos - JPos);

            return deltaI == 1 && deltaJ == 1;
        }

        public bool IsBack(UnitDirections dir, SHTileModel destTile)
        {
            int deltaI = destTile.IPos - IPos;
            int deltaJ = destTile.JPos - JPos;
            if (IsLadder(destTile))
            {
                return false;
            }

            if (dir == UnitDirections.West)
            {
                if (deltaI > 0)
                {
                    return true;
                }
            }
            else if (dir == UnitDirections.East)
            {
                if (deltaI < 0)
                {
                    return true;
                }
            }
            else if (dir == UnitDirections.South)
            {
                if (deltaJ > 0)
                {
                    return true;
                }
            }
            else if (dir == UnitDirections.North)
            {
                if (deltaJ < 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A cell is to the side when it shares the facing-axis coordinate, at any lateral
        /// distance; right is set only for the cell exactly one step to the right. Facing West, (I,
        /// J+1) gives right true and (I, J-1) gives right false. (I, J+3) is also a side cell with
        /// right false. The cell itself also returns true.
        /// </summary>
        public bool IsSide(UnitDirections unitDirection, SHTileModel destTile, out bool right)
        {
            right = false;
            if (IsLadder(destTile))
            {
                return false;
            }

            int deltaI = destTile.IPos - IPos;
            int deltaJ = destTile.JPos - JPos;
            if (unitDirection == UnitDirections.West || unitDirection == UnitDirections.East)
            {
                if (deltaI == 0)
                {
                    right = (deltaJ == 1 && unitDirection == UnitDirections.West)
                        || (deltaJ == -1 && unitDirection == UnitDirections.East);
                    return true;
                }
            }
            if (unitDirection == UnitDirections.North || unitDirection == UnitDirections.South)
            {
                if (deltaJ == 0)
                {
                    right = (deltaI == 1 && unitDirection == UnitDirections.North)
                        || (deltaI == -1 && unitDirection == UnitDirections.South);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets left or right from the sign of the lateral offset. Back and diagonal are set only
        /// when there is also an offset along the facing axis. Facing North, dest at (+1,-1) gives
        /// right, diagonal and back, while (+1,+1) gives right and diagonal. Ladder-linked cells
        /// and dir None leave all four false.
        /// </summary>
        public void CheckRelation(SHTileModel destTile, UnitDirections dir, out bool left, out bool right, out bool diagonal, out bool back)
        {
            diagonal = left = right = back = false;
            int deltaI = destTile.IPos - IPos;
            int deltaJ = destTile.JPos - JPos;
            if (IsLadder(destTile))
            {
                return;
            }

            if (dir == UnitDirections.West)
            {
                if (deltaJ > 0)
                {
                    right = true;
                }
                else if (deltaJ < 0)
                {
                    left = true;
                }

                if (deltaI != 0)
                {
                    diagonal = deltaJ != 0;
                    back = deltaI > 0;
                }
            }
            else if (dir == UnitDirections.East)
            {
                if (deltaJ > 0)
                {
                    left = true;
                }
                else if (deltaJ < 0)
                {
                    right = true;
                }

                if (deltaI != 0)
                {
                    diagonal = deltaJ != 0;
                    back = deltaI < 0;
                }
            }
            else if (dir == UnitDirections.South)
            {
                if (deltaI < 0)
                {
                    right = true;
                }
                else if (deltaI > 0)
                {
                    left = true;
                }

                if (deltaJ != 0)
                {
                    diagonal = deltaI != 0;
                    back = deltaJ > 0;
                }
            }
            else if (dir == UnitDirections.North)
            {
                if (deltaI < 0)
                {
                    left = true;
                }
                else if (deltaI > 0)
                {
                    right = true;
                }

                if (deltaJ != 0)
                {
                    diagonal = deltaI != 0;
                    back = deltaJ < 0;
                }
            }
        }

        // Возвращает соседние тайлы в квадрате 3х3, без самого тайла.
        public override ArrayList GetNeighbours()
        {
            // Off-grid positions are skipped, so edge cells have fewer than eight entries. Ladder
            // links are not included.
            ArrayList neighbours = new ArrayList();
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    if (i == 0 && j == 0)
                    {
                        continue;
                    }
                    SHTileModel neighbourTile = SHModel.Instance.GetTile(IPos + i, JPos + j);
                    if (neighbourTile != null)
                    {
                        neighbours.Add(neighbourTile);
                    }
                }
            }

            return neighbours;
        }

        // Возвращает соседние тайлы по горизонтали и вертикали.
        public List<SHTileModel> GetSquareNeighbours()
        {
            // Keeps only the four orthogonal offsets from the 3x3 loop. Off-grid cells are
            // skipped.
            List<SHTileModel> neighbours = new List<SHTileModel>();
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    if (i == 0 && j == 0)
                    {
                        continue;
                    }

                    if (i != 0 && j != 0)
                    {
                        continue;
                    }

                    SHTileModel neighbourTile = SHModel.Instance.GetTile(IPos + i, JPos + j);
                    if (neighbourTile != null)
                    {
                        neighbours.Add(neighbourTile);
                    }
                }
            }

            return neighbours;
        }

        /// <summary>
        /// Returns the neighbour's wall that faces back at wall num, or null at the grid edge.
        /// </summary>
        private TileWall GetAdjoiningWall(int num)
        {
            var adjoiningTile = GetTileThroughWall(num);
            if (adjoiningTile == null)
            {
                return null;
            }
            return adjoiningTile.GetWall(GetOppositeWallNumber(num));
        }

        /// <summary>
        /// Checks only this cell's own wall; IsWallEnabled also checks the neighbour's side.
        /// </summary>
        private bool GetWallLocked(int num)
        {
            return !walls[num].IsPassable();
        }

        /// <summary>
        /// Uses the wall toward tile as GetWallNumber picks it, so for a diagonal tile this is the
        /// North or South wall.
        /// </summary>
        private bool GetWallLocked(SHTileModel tile)
        {
            return GetWallLocked(GetWallNumber(tile));
        }

        /// <summary>
        /// An absent neighbour at the grid edge counts as unlocked here, whereas TestWall treats
        /// the edge as blocking shots.
        /// </summary>
        private bool GetAdjoiningWallLocked(int num)
        {
            var adjoiningTile = GetTileThroughWall(num);
            if (adjoiningTile == null)
            {
                return false;
            }

            return adjoiningTile.GetWallLocked(GetOppositeWallNumber(num));
        }

        /// <summary>
        /// Возвращает тайл, который лежит через стену.
        /// </summary>
        /// <param name="wallNum">Стена.</param>
        private SHTileModel GetTileThroughWall(int wallNum)
        {
            // Steps one cell across the wall: 0 goes to I-1, 1 to J+1, 2 to I+1, and any other
            // number to J-1. The result can be null past the grid edge.
            int newIPos = IPos;
            int newJPos = JPos;

            if (wallNum == 0)
            {
                newIPos--;
            }
            else if (wallNum == 1)
            {
                newJPos++;
            }
            else if (wallNum == 2)
            {
                newIPos++;
            }
            else
            {
                newJPos--;
            }

            SHTileModel adjoiningTile = SHModel.Instance.GetTile(newIPos, newJPos);
            return adjoiningTile;
        }

        /// <summary>
        /// A wall counts as enabled when either side of it is impassable: wall num of this cell, or
        /// the neighbour's opposite wall.
        /// </summary>
        public bool IsWallEnabled(int num)
        {
            return GetWallLocked(num) || GetAdjoiningWallLocked(num);
        }

        // Тестирует, включены ли стены углового прохода, возвращает защищена ли угловая стена с обеих сторон + одну из
        // этих стен.
        private void TestCornerWalls(int[] numbers, out bool bothWallsEnabled, out int lastWallEnabled)
        {
            // bothWallsEnabled stays true only if every listed wall is enabled. lastWallEnabled
            // holds the enabled wall that comes latest in array order, or -1 when none is. An
            // empty array leaves bothWallsEnabled true, so non-diagonal pairs read as fully
            // walled.
            lastWallEnabled = -1;
            bothWallsEnabled = true;
            foreach (int numb in numbers)
            {
                if (IsWallEnabled(numb))
                {
                    lastWallEnabled = numb;
                }
                else
                {
                    bothWallsEnabled = false;
                }
            }
        }

        // Возвращает номера стен, проверка диагонального прохода между клетками.
        private int[] GetCornerWallNumbers(SHTileModel destTile)
        {
            // Lists this cell's two walls facing the orthogonal cells that lie between it and a
            // diagonal dest; dest at (+1,+1) gives North 1 and East 2. Non-diagonal offsets give
            // an empty array.
            int deltaI = destTile.IPos - IPos;
            int deltaJ = destTile.JPos - JPos;

            int[] numbers = new int[0];
            if (deltaI > 0 && deltaJ > 0)
            {
                numbers = new[] { 1, 2 };
            }
            else if (deltaI > 0 && deltaJ < 0)
            {
                numbers = new[] { 2, 3 };
            }
            else if (deltaI < 0 && deltaJ < 0)
            {
                numbers = new[] { 0, 3 };
            }
            else if (deltaI < 0 && deltaJ > 0)
            {
                numbers = new[] { 0, 1 };
            }
            return numbers;
        }

        // Возвращает второй номер стены в массиве, если только 2 элемента.
        private static int GetOtherCornerWall(int[] numbers, int num)
        {
            // Given a wall pair and one member of it, returns the other member. Returns -1 when no
            // element differs.
            foreach (int numb in numbers)
            {
                if (numb != num)
                {
                    return numb;
                }
            }
            return -1;
        }

        // Угол, ang, находится ли в диапазоне, [a1, a2].
        private static bool AngleInSector(double a1, double a2, double ang)
        {
            // When the rotated sector crosses 0 degrees (start at 270 or more, end at 90 or less),
            // the test becomes an or. So 315 to 45 accepts 10 and 350 but rejects 300. Otherwise
            // the plain inclusive range applies.
            if (a1 >= 270 && a2 <= 90)
            {
                return ang >= a1 || ang <= a2;
            }

            return ang >= a1 && ang <= a2;
        }

        /// <summary>
        /// Adds the angles and folds the sum back by one turn when it leaves 0 to 360. So 90 + -135
        /// = -45 becomes 315, and 300 + 100 = 400 becomes 40.
        /// </summary>
        private static double SumAngles(double a1, double a2)
        {
            double sum = a1 + a2;
            if (sum > 360)
            {
                sum -= 360;
            }
            else if (sum < 0)
            {
                sum += 360;
            }
            return sum;
        }

        /// <summary>
        /// West and East get North and South, in that order. Every other direction except None gets
        /// West and East.
        /// </summary>
        public static List<UnitDirections> GetPerpDirections(UnitDirections dir)
        {
            if (dir == UnitDirections.None)
            {
                return new List<UnitDirections>();
            }

            if (dir == UnitDirections.West || dir == UnitDirections.East)
            {
                return new List<UnitDirections>() { UnitDirections.North, UnitDirections.South };
            }

            return new List<UnitDirections>() { UnitDirections.West, UnitDirections.East };
        }

        /// <summary>
        /// Decides a diagonal step between tile1 and tile2 from the walls around their shared
        /// corner and from the two side cells. Example: with tile1 at (0,0) and tile2 at (1,1),
        /// tile1's corner walls are 1 and 2, tile2's are 0 and 3, and the side cells are (0,1) and
        /// (1,0).
        /// </summary>
        public static bool TestCornerTilesAccess(SHTileModel tile1, SHTileModel tile2, TileAccessFlags flags, SHUnit ignoreUnit)
        {
            int[] numbers1 = tile1.GetCornerWallNumbers(tile2);
            int[] numbers2 = tile2.GetCornerWallNumbers(tile1);
            bool blockedByWall1;
            int lastWallNum1;
            tile1.TestCornerWalls(numbers1, out blockedByWall1, out lastWallNum1);
            if (blockedByWall1)
            {
                // Обе эти стены закрывают угол, прохода нет.
                return false;
            }

            bool blockedByWall2;
            int lastWallNum2;
            tile2.TestCornerWalls(numbers2, out blockedByWall2, out lastWallNum2);
            if (blockedByWall2)
            {
                return false;
            }

            // Перерезаемые стены.
            if (lastWallNum1 != -1 && lastWallNum2 != -1 && lastWallNum2 == GetOppositeWallNumber(lastWallNum1))
            {
                // Opposite single walls, such as tile1's North and tile2's South, form one
                // straight wall across the corner that cuts off both side cells.
                return false;
            }

            // Only tile1 has a corner wall, and it closes one side cell. The step must go round
            // through the cell past tile1's other corner wall, which must not block sight under
            // the flags.
            if (lastWallNum1 != -1 && lastWallNum2 == -1)
            {
                SHTileModel checkTile1 = tile1.GetTileThroughWall(GetOtherCornerWall(numbers1, lastWallNum1));
                if (checkTile1.IsBlockedForLoS(flags, ignoreUnit))
                {
                    return false;
                }
            }
            else if (lastWallNum1 == -1 && lastWallNum2 != -1)
            {
                // Mirror case for tile2: the open route is the cell past tile2's other corner
                // wall.
                SHTileModel checkTile2 = tile2.GetTileThroughWall(GetOtherCornerWall(numbers2, lastWallNum2));
                if (checkTile2.IsBlockedForLoS(flags, ignoreUnit))
                {
                    return false;
                }
            }
            else if (lastWallNum1 != -1 && lastWallNum2 != -1)
            {
                // Both cells have one wall, and the walls are not opposite, so both border the
                // same side cell; tile1's North and tile2's West both sit around (0,1). Only the
                // cell past tile1's other wall, (1,0) in that example, remains to check.
                SHTileModel checkTile1 = tile1.GetTileThroughWall(GetOtherCornerWall(numbers1, lastWallNum1));
                if (checkTile1.IsBlockedForLoS(flags, ignoreUnit))
                {
                    return false;
                }
            }
            else
            {
                // Проверяется закрыт ли обход на диагонали с 2 сторон.
                bool closedFromBothSides = true;
                // With no corner walls, the step fails only when both side cells, reached through
                // tile1's two corner walls, block sight. One open side is enough.
                foreach (int num in numbers1)
                {
                    SHTileModel checkTile1 = tile1.GetTileThroughWall(num);
                    if (!checkTile1.IsBlockedForLoS(flags, ignoreUnit))
                    {
                        closedFromBothSides = false;
                    }
                }

                if (closedFromBothSides)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Inverse of GetWallNumber(UnitDirections). Any number other than 0 to 2 maps to South.
        /// </summary>
        public static UnitDirections GetWallDirection(int wallNumber)
        {
            if (wallNumber == 0)
            {
                return UnitDirections.West;
            }
            if (wallNumber == 1)
            {
                return UnitDirections.North;
            }
            if (wallNumber == 2)
            {
                return UnitDirections.East;
            }
            return UnitDirections.South;
        }

        /// <summary>
        /// Throws for None or any non-cardinal direction, whereas GetWallDirection never throws.
        /// </summary>
        public static int GetWallNumber(UnitDirections dir)
        {
            if (dir == UnitDirections.West)
            {
                return 0;
            }
            if (dir == UnitDirections.North)
            {
                return 1;
            }
            if (dir == UnitDirections.East)
            {
                return 2;
            }
            if (dir == UnitDirections.South)
            {
                return 3;
            }
            throw new ArgumentException("Cannot determine wall number for the direction: " + dir);
        }

        /// <summary>
        /// Pairs West with East and North with South. Any number other than 0 to 2 is treated as
        /// South and gives North.
        /// </summary>
        public static int GetOppositeWallNumber(int wallNumber)
        {
            if (wallNumber == 0)
            {
                return 2;
            }
            if (wallNumber == 1)
            {
                return 3;
            }
            if (wallNumber == 2)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Applies TurnLeft, TurnRight or Turn180 according to turnType. Any other turn type
        /// returns dir unchanged.
        /// </summary>
        public static UnitDirections Turn(TurnType turnType, UnitDirections dir)
        {
            return turnType == TurnType.Left ? TurnLeft(dir) : (turnType == TurnType.Right ? TurnRight(dir) :
                (turnType == TurnType.Turn180 ? Turn180(dir) : dir));
        }

        #endregion

        /// <summary>
        /// After the base copy, the wall list is rebuilt from otherTile's first four walls through
        /// CreateCopy, keeping West, North, East, South order. otherTile must be an SHTileModel
        /// with at least four walls.
        /// </summary>
        public override void CopyValuesFrom(TileModel otherTile)
        {
            base.CopyValuesFrom(otherTile);
            var tile = otherTile as SHTileModel;
            if (walls == null)
            {
                walls = new List<TileWall>();
            }
            else
            {
                walls.Clear();
            }
            for (int i = 0; i < 4; i++)
            {
                walls.Add(tile.Walls[i].CreateCopy());
            }
        }

        /// <summary>
        /// Diagnostic text used in the error logs of PoseObjectUnit and RemoveObjectUnit.
        /// </summary>
        public string Dump()
        {
            string str = string.Format("[{0}; {1}] empty: {2}; id: {3}", IPos, JPos, IsEmpty(), id);
            return str;
        }

        /// <summary>
        /// Coordinates only; Dump adds emptiness and id.
        /// </summary>
        public override string ToString()
        {
            return string.Format("({0},{1})", IPos, JPos);
        }

        /// <summary>
        /// Appends the facing direction in brackets, e.g. (3,4)[North].
        /// </summary>
        public string ToString(UnitDirections unitFacingDirection)
        {
            return string.Format("({0},{1})[{2}]", IPos, JPos, unitFacingDirection);
        }

        public override int GetHashCode()
        {
            return (int)Mathf.Pow(iPos,jPos);
        }
    }
}
