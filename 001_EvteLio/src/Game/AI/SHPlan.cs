/*
 * Drives one AI side through three phases kept in AIGlobalData.Instance.Phase: PlaceBlips,
 * HiveMind and Actions. On each step, Prepare refreshes shared data and runs the estimation for
 * the current phase. CreateTasks then fills a reused list of candidate UnitTasks from that
 * estimate, so it relies on Prepare having run for the same phase. The PlaceBlips and HiveMind
 * phases each end by emitting one EmptyTask and moving the phase on, and ResetTurn starts the
 * cycle again. BlipMoveTask, BlipRevealTask and CloseAttackTask each decide in Process whether
 * they apply, then queue game actions and set scoreModifier.
 */
using EvteLio.MissionControlSystem;
using Game.Model.Actions;
using System;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.AI
{
    /// <summary>
    /// Holds the per-step estimates that Prepare computes and the task builders read: lurk zone
    /// scores, unit groups and states, marine line-of-sight tiles, and the set of units held back.
    /// </summary>
    public class SHPlan : BasePlan
    {
        /// <summary>
        /// Cap on AI units in play, used by LimitUnitCount.
        /// </summary>
        public static int MaxUnits = 15;

        /// <summary>
        /// Gives null when no decision handler exists. The cast throws if the handler's plan is of
        /// another type.
        /// </summary>
        public static SHPlan Instance
        {
            get
            {
                return AIDecisionHandler.Instance == null ? null : (SHPlan)AIDecisionHandler.Instance.Plan;
            }
        }

        /// <summary>
        /// Largest box distance between two consecutive units in GroupUnits' nearest-neighbour
        /// chain that still keeps them in one group.
        /// </summary>
        private readonly int groupDistance = 6;

        /// <summary>
        /// Keyed by tile id. It is assigned only in EstimateGSSituation, during the Actions phase,
        /// and read by the lurk entry checks, the lurk reveal check and the move search.
        /// </summary>
        private Dictionary<int, SHTileModel> marineLoSTiles;

        /// <summary>
        /// Makes CacheStaticData scan the zones only once per plan instance.
        /// </summary>
        private bool staticDataLoaded = false;

        private bool hasAttackZones;

        public bool HasAttackZones { get { return hasAttackZones; } }

        /// <summary>
        /// The same list object is cleared and returned by every CreateTasks call, so a caller that
        /// keeps it will see its contents replaced on the next call.
        /// </summary>
        private List<UnitTask> tasks = new List<UnitTask>();

        /// <summary>
        /// Rebuilt by EstimateBlipsPlacement, with one entry per lurk place that can currently take
        /// a blip.
        /// </summary>
        private List<LurkZoneData> lurkZones = new List<LurkZoneData>();

        private List<LurkZoneData> LurkZones { get { return lurkZones; } }

        private List<SHUnit> myUnits = new List<SHUnit>();

        private List<SHUnit> enemyUnits = new List<SHUnit>();

        /// <summary>
        /// Reads the player units from the shared data on each access.
        /// </summary>
        public List<SHUnit> EnemyUnits
        {
            get { return Singleton<PS3.AISharedData>.Instance.PlayerUnits; }
        }

        /// <summary>
        /// Subtracts the count in play from MaxUnits and caps the request at that. For example,
        /// with 11 in play, 15 − 11 = 4, so a request for 6 returns 4. If more than 15 are in play,
        /// the result is negative.
        /// </summary>
        public static int LimitUnitCount(int unitCount)
        {
            int maxAlive = MaxUnits - Singleton<PS3.AISharedData>.Instance.CalculateGenestealersInPlayCount();
            return UnityEngine.Mathf.Min(unitCount, maxAlive);
        }

        /// <summary>
        /// Clears the per-tile memo used by EstimateDistanceToClosestMarine and
        /// EstimateDistanceToClosestAttackZone. EstimateSituation calls this so that the
        /// HiveMind-phase distances reflect current positions.
        /// </summary>
        public void ResetDistanceCache()
        {
            AIGlobalData.Instance.DistanceCache.Clear();
            AIGlobalData.Instance.AttackZoneDistanceCache.Clear();
        }

        /// <summary>
        /// Sets the phase back so that the next Prepare and CreateTasks start with blip placement.
        /// </summary>
        public override void ResetTurn()
        {
            AIGlobalData.Instance.Phase = AIPhase.PlaceBlips;
        }

        /// <summary>
        /// Units held back this step, keyed by id, so adding the same unit twice keeps one entry.
        /// PerformGSActions skips them, CheckOrder blocks later groups while they remain, and
        /// CheckFinal reports not final while any are present.
        /// </summary>
        Dictionary<int, SHUnit> skipUnits = new Dictionary<int, SHUnit>();

        public void ClearSkipUnits()
        {
            skipUnits.Clear();
        }

        public void AddSkipUnit(SHUnit unit)
        {
            skipUnits[unit.Id] = unit;
        }

        /// <summary>
        /// Estimation runs by phase. EstimateSituation and EstimateGSSituation call UpdateData
        /// again after the call made here.
        /// </summary>
        protected override void Prepare()
        {
            CacheStaticData();

            Singleton<PS3.AISharedData>.Instance.UpdateData();

            if (AIGlobalData.Instance.Phase == AIPhase.PlaceBlips)
            {
                EstimateBlipsPlacement();
            }
            else if (AIGlobalData.Instance.Phase == AIPhase.HiveMind)
            {
                EstimateSituation();
            }
            else if (AIGlobalData.Instance.Phase == AIPhase.Actions)
            {
                EstimateGSSituation();
            }
        }

        /// <summary>
        /// The HiveMind branch gives only a single EmptyTask and switches to Actions. The grouping
        /// and reveal choices made in Prepare for that phase are then used by every later Actions
        /// step.
        /// </summary>
        protected override List<UnitTask> CreateTasks()
        {
            tasks.Clear();

            if (AIGlobalData.Instance.Phase == AIPhase.PlaceBlips)
            {
                PerformBlipsPlacement();
            }
            else if (AIGlobalData.Instance.Phase == AIPhase.HiveMind)
            {
                tasks.Add(new EmptyTask(this));

                AIGlobalData.Instance.Phase = AIPhase.Actions;
            }
            else if (AIGlobalData.Instance.Phase == AIPhase.Actions)
            {
                PerformGSActions();
            }

            return tasks;
        }

        /// <summary>
        /// Sets hasAttackZones to true as soon as one zone has the AttackZone AI type, and false
        /// when none does.
        /// </summary>
        private void CacheStaticData()
        {
            if (staticDataLoaded)
            {
                return;
            }

            hasAttackZones = false;
            foreach (ZoneEntity zone in SHModel.Instance.Zones)
            {
                if (zone.AIType == AIZoneType.AttackZone)
                {
                    hasAttackZones = true;
                    break;
                }
            }

            staticDataLoaded = true;
        }

        /// <summary>
        /// For each available lurk place, takes the smaller of the distances from its entry point
        /// to the nearest marine and to the nearest attack zone. It then sets PlaceFactor = 1 −
        /// distance / largest distance. For example, distances 4 and 8 give factors 0.5 and 0, so
        /// the farthest place scores 0 and closer places score higher.
        /// </summary>
        private void EstimateBlipsPlacement()
        {
            lurkZones.Clear();

            // Starts below any real distance, so the first lurk place always replaces it.
            double maxDistance = int.MinValue;

            foreach (int id in SHModel.Instance.GenestealerData.LurkPlaces.Keys)
            {
                LurkPlace lurkPlace = SHModel.Instance.GenestealerData.GetLurkPlace(id);
                if (!lurkPlace.IsAvailableToPlace())
                {
                    continue;
                }

                LurkZoneData lurkZoneData = new LurkZoneData(lurkPlace);

                double distanceToClosestMarine = EstimateDistanceToClosestMarine(lurkPlace.EntryPoint);
                double distanceToClosestAttackZone = EstimateDistanceToClosestAttackZone(lurkPlace.EntryPoint);
                double distanceToClosestEnemy = Math.Min(distanceToClosestMarine, distanceToClosestAttackZone);
                if (distanceToClosestEnemy > maxDistance)
                {
                    maxDistance = distanceToClosestEnemy;
                }

                lurkZoneData.DistanceToClosestEnemy = distanceToClosestEnemy;
                lurkZoneData.Interest = lurkPlace.Entity.AIInterestValue;

                lurkZones.Add(lurkZoneData);
            }

            // Runs as a second pass because the factor needs the largest distance over all places.
            foreach (LurkZoneData lurk in lurkZones)
            {
                lurk.PlaceFactor = 1 - lurk.DistanceToClosestEnemy / maxDistance;
            }
        }

        /// <summary>
        /// Rebuilds groups from scratch on fresh data and cleared distance caches, then decides
        /// which blips reveal.
        /// </summary>
        private void EstimateSituation()
        {
            Singleton<PS3.AISharedData>.Instance.UpdateData();
            ResetDistanceCache();
            CalculateGroupsAndStates();
            CalculateBlipsReveal();
        }

        /// <summary>
        /// Clearing every Group first is required because FindClosestUngroupedUnit treats a null
        /// group as ungrouped. Blips get the Blip state and all other units get Enraged, which is
        /// what PerformBoardActions branches on.
        /// </summary>
        private void CalculateGroupsAndStates()
        {
            foreach (SHUnit unit in Singleton<PS3.AISharedData>.Instance.AIUnits)
            {
                unit.AIData.Group = null;
                if (unit.ClassID == UnitClassID.Blip)
                {
                    unit.AIData.State = AIUnitState.Blip;
                }
                else
                {
                    unit.AIData.State = AIUnitState.Enraged;
                }
            }

            GroupUnits();
        }

        /// <summary>
        /// Walks a greedy nearest-neighbour chain. It starts at the unit closest to a marine, and
        /// at each stop it attaches the unit to the current group and moves to the closest
        /// ungrouped unit. A gap wider than groupDistance starts a new group with the next id. For
        /// example, a chain A→B with a gap of 3, then B→C with a gap of 9, gives A and B group 0
        /// and C group 1.
        /// </summary>
        private void GroupUnits()
        {
            int groupId = 0;
            if (Singleton<PS3.AISharedData>.Instance.AIUnits.Count == 0)
            {
                return;
            }

            int startUnitIndex = -1;
            int[,] distanceMatrix = BuildDistanceMatrix(out startUnitIndex);
            int currentUnitIndex = startUnitIndex;

            AIGroup currentGroup = null;
            while (true)
            {
                if (currentGroup == null)
                {
                    currentGroup = new AIGroup(groupId);
                    groupId++;
                }

                SHUnit unit = Singleton<PS3.AISharedData>.Instance.AIUnits[currentUnitIndex];
                unit.AIData.Group = currentGroup;

                // The diagonal of the matrix holds this unit's box distance to the closest marine.
                int boxDistanceToClosestMarine = distanceMatrix[currentUnitIndex, currentUnitIndex];
                currentGroup.UpdateMinDistance(boxDistanceToClosestMarine);

                int groupDistanceToClosestUnit = 0;
                int nextUnitIndex = FindClosestUngroupedUnit(currentUnitIndex, distanceMatrix, out groupDistanceToClosestUnit);
                if (nextUnitIndex == -1)
                {
                    break;
                }

                // Clearing the group here makes the next loop pass create a new group before the
                // next unit is assigned.
                if (groupDistanceToClosestUnit > groupDistance)
                {
                    currentGroup = null;
                }

                currentUnitIndex = nextUnitIndex;
            }
        }

        /// <summary>
        /// Builds a symmetric matrix whose diagonal is each unit's box distance to the nearest
        /// marine and whose other cells are unit-to-unit distances. The start index is the smallest
        /// diagonal; ties keep the lowest index because the comparison is strict. With no conscious
        /// marine, every diagonal is int.MaxValue and the start stays 0.
        /// </summary>
        private int[,] BuildDistanceMatrix(out int startUnitIndex)
        {
            startUnitIndex = 0;

            int minDistanceToClosestMarine = int.MaxValue;
            int unitsCount = Singleton<PS3.AISharedData>.Instance.AIUnits.Count;
            int[,] matrix = new int[unitsCount, unitsCount];
            for (int i = 0; i < unitsCount; ++i)
            {
                int distanceToClosestMarine = GetBoxDistanceToClosestMarine(
                        GetUnitTile(Singleton<PS3.AISharedData>.Instance.AIUnits[i]));
                if (distanceToClosestMarine < minDistanceToClosestMarine)
                {
                    minDistanceToClosestMarine = distanceToClosestMarine;
                    startUnitIndex = i;
                }

                matrix[i, i] = distanceToClosestMarine;

                for (int j = i + 1; j < unitsCount; ++j)
                {
                    matrix[i, j] = matrix[j, i] = CalculateGSDistance(i, j);
                }
            }

            return matrix;
        }

        /// <summary>
        /// Goes through GetUnitTile, so units off the board are measured from their lurk place
        /// entry point. Units sharing a tile give 0 without a box-distance call.
        /// </summary>
        private int CalculateGSDistance(int i1, int i2)
        {
            SHUnit u1 = Singleton<PS3.AISharedData>.Instance.AIUnits[i1];
            SHUnit u2 = Singleton<PS3.AISharedData>.Instance.AIUnits[i2];
            SHTileModel t1 = GetUnitTile(u1);
            SHTileModel t2 = GetUnitTile(u2);
            if (t1.Id == t2.Id)
            {
                return 0;
            }

            return t1.GetBoxDistance(t2);
        }

        /// <summary>
        /// Scans every unit except the current one and any already grouped, and keeps the first
        /// minimum, so ties go to the lower index. It returns -1, with distance left at
        /// int.MaxValue, once every unit has a group.
        /// </summary>
        private int FindClosestUngroupedUnit(int currentUnitIndex, int[,] distanceMatrix, out int distance)
        {
            distance = int.MaxValue;
            int closestUnitId = -1;

            int unitCount = Singleton<PS3.AISharedData>.Instance.AIUnits.Count;
            for (int unitIndex = 0; unitIndex < unitCount; ++unitIndex)
            {
                if (unitIndex == currentUnitIndex)
                {
                    continue;
                }

                SHUnit unit2 = Singleton<PS3.AISharedData>.Instance.AIUnits[unitIndex];

                if (unit2.AIData.Group != null)
                {
                    continue;
                }

                int currentDistance = distanceMatrix[currentUnitIndex, unitIndex];

                if (currentDistance < distance)
                {
                    distance = currentDistance;
                    closestUnitId = unitIndex;
                }
            }

            return closestUnitId;
        }

        /// <summary>
        /// Clears the reveal flags on every blip, then limits how many blips reveal by the number
        /// of non-blip units on the board. Four or fewer means no limit, 5–6 allows 3, 7–8 allows
        /// 2, and more allows 1. For example, 7 on the board allows 2 reveals.
        /// </summary>
        private void CalculateBlipsReveal()
        {
            foreach (SHUnit unit in Singleton<PS3.AISharedData>.Instance.AIUnits)
            {
                if (unit.ClassID == UnitClassID.Blip)
                {
                    unit.AIData.Reveal = false;
                    unit.AIData.RevealBroodlord = false;
                }
            }

            int countOnBoard = GetGSCountOnBoard();
            if (countOnBoard <= 4)
            {
                SetBlipsReveal(int.MaxValue);
            }
            else if (countOnBoard <= 6)
            {
                SetBlipsReveal(3);
            }
            else if (countOnBoard <= 8)
            {
                SetBlipsReveal(2);
            }
            else
            {
                SetBlipsReveal(1);
            }
        }

        /// <summary>
        /// Counts units that are not blips and for which IsFree is false.
        /// </summary>
        private int GetGSCountOnBoard()
        {
            int gsOnBoardCount = 0;
            foreach (SHUnit unit in Singleton<PS3.AISharedData>.Instance.AIUnits)
            {
                if (unit.ClassID == UnitClassID.Blip)
                {
                    continue;
                }

                if (unit.IsFree())
                {
                    continue;
                }

                gsOnBoardCount++;
            }

            return gsOnBoardCount;
        }

        /// <summary>
        /// Marks blips in AIUnits order, skipping free ones. The first capacity-3 blip may be
        /// flagged to reveal the broodlord, at most once per call, if one exists and is not yet
        /// revealed. Other blips are skipped when the placement tiles fall more than one short:
        /// capacity 3 with 1 tile is skipped, and capacity 3 with 2 tiles is revealed. A broodlord
        /// blip counts toward requiredCount. int.MaxValue is never reached, so every eligible blip
        /// is marked.
        /// </summary>
        private void SetBlipsReveal(int requiredCount)
        {
            int revealed = 0;
            bool broodlordClosed = false;

            foreach (SHUnit unit in Singleton<PS3.AISharedData>.Instance.AIUnits)
            {
                if (unit.ClassID != UnitClassID.Blip)
                {
                    continue;
                }

                if (unit.IsFree())
                {
                    continue;
                }

                int capacity = unit.BlipCapacity;

                if (capacity == 3 && !broodlordClosed &&
                        SHModel.Instance.GenestealerData.HasBroodlord && !SHModel.Instance.GenestealerData.BroodlordRevealed)
                {
                    unit.AIData.RevealBroodlord = true;
                    broodlordClosed = true;
                }
                else
                {
                    List<SHTileModel> tilesToPlace = BlipRevealTask.GetTilesToPlace(unit.SafeTile, capacity);
                    if (tilesToPlace.Count < capacity && capacity - tilesToPlace.Count > 1)
                    {
                        continue;
                    }
                }

                unit.AIData.Reveal = true;

                revealed++;

                if (revealed == requiredCount)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Free units are placed at their lurk place entry point for distance purposes, and all
        /// other units at their SafeTile.
        /// </summary>
        private SHTileModel GetUnitTile(SHUnit unit)
        {
            if (unit.IsFree())
            {
                return unit.LurkPlace.EntryPoint;
            }

            return unit.SafeTile;
        }

        /// <summary>
        /// Caches the marines' line-of-sight tiles once per Actions step, for the move search and
        /// the lurk checks.
        /// </summary>
        private void EstimateGSSituation()
        {
            Singleton<PS3.AISharedData>.Instance.UpdateData();

            marineLoSTiles = ActionHelper.Instance.GetMarinesLosTiles();
        }

        /// <summary>
        /// While the stack-placement phase still has blips, this adds one PlaceBlipTask per scored
        /// lurk zone, and adds nothing once the count is zero. When the game phase is active, it
        /// emits one EmptyTask and advances to HiveMind. In any other phase it adds no task and
        /// leaves the phase unchanged.
        /// </summary>
        private void PerformBlipsPlacement()
        {

            if (SHModel.Instance.IsPhase<GarroTix.NetworkedCombatSystem.Model.Phases.PlaceBlipsFromStackPhase>())
            {
                var phase = SHModel.Instance.GetPhase<GarroTix.NetworkedCombatSystem.Model.Phases.PlaceBlipsFromStackPhase>();

                if (phase.BlipsCount == 0)
                {
                    return;
                }

                foreach (LurkZoneData lurk in LurkZones)
                {
                    tasks.Add(new PlaceBlipTask(this, lurk));
                }
            }
            else if (SHModel.Instance.IsPhase<GarroTix.NetworkedCombatSystem.Model.Phases.GamePhase>())
            {
                tasks.Add(new EmptyTask(this));

                AIGlobalData.Instance.Phase = AIPhase.HiveMind;
            }
        }

        /// <summary>
        /// Builds tasks only for units that are not held back and whose group is not blocked by a
        /// held-back unit.
        /// </summary>
        private void PerformGSActions()
        {
            foreach (SHUnit unit in Singleton<PS3.AISharedData>.Instance.AIUnits)
            {
                SHUnit existing;
                if (skipUnits.TryGetValue(unit.Id, out existing))
                {
                    continue;
                }

                if (!CheckOrder(unit))
                {
                    continue;
                }

                CreateTasksForUnit(unit);
            }
        }

        /// <summary>
        /// The plan counts as final only when no unit is held back.
        /// </summary>
        protected override bool CheckFinal()
        {
            if (skipUnits.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A unit may act only if no held-back unit is in a group with a lower Order, or with the
        /// same Order and a lower Id. For example, a held-back unit in group (Order 1, Id 2) blocks
        /// a unit in (1, 3) but not one in (1, 1). This assumes each held-back unit has a group. A
        /// unit with no group is logged and refused.
        /// </summary>
        private bool CheckOrder(SHUnit unit)
        {
            if (unit.AIData.Group == null)
            {
                Debugger.LogError("AI unit with no group wanted to perform a task. Check the code. Unit: " + unit.Dump());
                return false;
            }

            foreach (SHUnit skipUnit in skipUnits.Values)
            {
                if (skipUnit.AIData.Group.Order < unit.AIData.Group.Order)
                {
                    return false;
                }

                if (skipUnit.AIData.Group.Order == unit.AIData.Group.Order &&
                    skipUnit.AIData.Group.Id < unit.AIData.Group.Id)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// On-board units get board actions, free units with a lurk place get lurk actions, and
        /// free units without one get nothing.
        /// </summary>
        private void CreateTasksForUnit(SHUnit unit)
        {
            if (!unit.IsFree())
            {
                PerformBoardActions(unit);
            }
            else if (unit.LurkPlace != null)
            {
                PerformLurkZoneActions(unit);
            }
        }

        /// <summary>
        /// Non-blip units can only try to enter. For blips, revealing in the lurk zone takes
        /// precedence over entering.
        /// </summary>
        private void PerformLurkZoneActions(SHUnit unit)
        {
            if (unit.ClassID != UnitClassID.Blip)
            {
                if (unit.LurkPlace.IsAvailableToEnterFrom(unit, marineLoSTiles))
                {
                    tasks.Add(new EnterGameTask(this, unit));
                }

                return;
            }

            // A blip that must lurk adds no task this step.
            if (unit.MustLurk)
            {
                return;
            }

            if (ShouldRevealInLurkZone(unit))
            {
                tasks.Add(new BlipRevealTask(this, unit, false));
                return;
            }

            if (unit.LurkPlace.IsAvailableToEnterFrom(unit, marineLoSTiles))
            {
                tasks.Add(new EnterGameTask(this, unit));
            }
        }

        /// <summary>
        /// Reveals when marines are near the lurk place or when any of its must-lurk tiles lies in
        /// marine line of sight.
        /// </summary>
        private bool ShouldRevealInLurkZone(SHUnit blip)
        {
            if (blip.MustLurk)
            {
                return true;
            }

            if (blip.LurkPlace.HasMarinesNear())
            {
                return true;
            }

            foreach (SHTileModel mustLurkTile in blip.LurkPlace.MustLurkTiles)
            {
                SHTileModel tileInLoS;
                if (marineLoSTiles.TryGetValue(mustLurkTile.Id, out tileInLoS))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A blip gets a full-priority reveal when it was marked in HiveMind, a move task per
        /// reachable node, and otherwise a low-priority reveal as a fallback. An enraged unit gets
        /// move tasks plus close attacks on each neighbouring tile.
        /// </summary>
        private void PerformBoardActions(SHUnit unit)
        {
            if (unit.AIData.State == AIUnitState.Blip)
            {
                if (unit.AIData.Reveal)
                {
                    tasks.Add(new BlipRevealTask(this, unit, unit.AIData.RevealBroodlord));
                }

                List<GamePathNode> moveNodes = GetMoveNodes(unit);
                foreach (GamePathNode node in moveNodes)
                {
                    tasks.Add(new BlipMoveTask(this, unit, node));
                }

                if (!unit.AIData.Reveal)
                {
                    var revealTask = new BlipRevealTask(this, unit, false);
                    revealTask.SetLowPriority();
                    tasks.Add(revealTask);
                }

            }
            else if (unit.AIData.State == AIUnitState.Enraged)
            {
                List<GamePathNode> moveNodes = GetMoveNodes(unit);
                foreach (GamePathNode node in moveNodes)
                {
                    tasks.Add(new GSMoveTask(this, unit, node));
                }

                // Casts 0–3 to UnitDirections to try the four facings. Directions without a tile
                // are skipped.
                for (int i = 0; i < 4; ++i)
                {
                    UnitDirections dir = (UnitDirections)i;
                    SHTileModel testTile = unit.SafeTile.GetTileInDirection(dir);
                    if (testTile == null)
                    {
                        continue;
                    }

                    tasks.Add(new CloseAttackTask(this, unit, dir, testTile));
                }

                // Attacks up or down keep the current facing, so these never add a turn.
                if (unit.SafeTile.UpTile != null)
                {
                    tasks.Add(new CloseAttackTask(this, unit, unit.Direction, unit.SafeTile.UpTile));
                }

                if (unit.SafeTile.DownTile != null)
                {
                    tasks.Add(new CloseAttackTask(this, unit, unit.Direction, unit.SafeTile.DownTile));
                }

            }
            else
            {
                Debugger.LW("Unhandled or disabled AI unit state: " + unit.AIData.State + " for unit: " + unit.Dump());
            }
        }

        /// <summary>
        /// Memoises by tile id in the shared cache until ResetDistanceCache clears it.
        /// </summary>
        public double EstimateDistanceToClosestMarine(SHTileModel tile)
        {
            double distanceToClosestMarine;
            if (AIGlobalData.Instance.DistanceCache.TryGetValue(tile.Id, out distanceToClosestMarine))
            {
                return distanceToClosestMarine;
            }

            distanceToClosestMarine = ActionHelper.Instance.EstimateDistanceToClosestMarine(tile, true);
            AIGlobalData.Instance.DistanceCache[tile.Id] = distanceToClosestMarine;
            return distanceToClosestMarine;
        }

        /// <summary>
        /// Uses the same memo scheme, in a separate cache for attack zone distances.
        /// </summary>
        public double EstimateDistanceToClosestAttackZone(SHTileModel tile)
        {
            double attackZoneDistance;
            if (AIGlobalData.Instance.AttackZoneDistanceCache.TryGetValue(tile.Id, out attackZoneDistance))
            {
                return attackZoneDistance;
            }

            attackZoneDistance = ActionHelper.Instance.EstimateDistanceToClosestAttackZone(tile);
            AIGlobalData.Instance.AttackZoneDistanceCache[tile.Id] = attackZoneDistance;
            return attackZoneDistance;
        }

        /// <summary>
        /// Takes the smallest box distance from any alive Faction1 unit that is not unconscious,
        /// and gives int.MaxValue when there is none.
        /// </summary>
        public int GetBoxDistanceToClosestMarine(SHTileModel tile)
        {
            int distanceToClosestMarine = int.MaxValue;

            var marines = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction1);
            foreach (SHUnit marine in marines)
            {
                if (marine.Unconscious)
                {
                    continue;
                }
                int dist = marine.SafeTile.GetBoxDistance(tile);
                if (dist < distanceToClosestMarine)
                {
                    distanceToClosestMarine = dist;
                }
            }

            return distanceToClosestMarine;
        }

        /// <summary>
        /// Searches reachable tiles from the unit's tile using its AP, facing, free-turn flag and
        /// the LoS tiles cached for the Actions phase. The nodes are copied into a new list.
        /// </summary>
        List<GamePathNode> GetMoveNodes(SHUnit unit)
        {
            Dictionary<int, SHTileModel> losTiles = marineLoSTiles;

            Dictionary<int, GamePathNode> tileNodes;
            PathHelper.Instance.SearchForTiles(unit.SafeTile, unit, unit.AP, unit.Direction, unit.HasFreeTurn, losTiles, out tileNodes);

            return new List<GamePathNode>(tileNodes.Values);
        }

    }

    /// <summary>
    /// Proposes moving a blip to one reachable tile, with a fixed general score of 2.
    /// </summary>
    public class BlipMoveTask : UnitTask
    {
        SHPlan shPlan;
        SHTileModel tile;

        public BlipMoveTask(BasePlan plan, SHUnit unit, GamePathNode node) : base(plan, unit, unit.AIData.Group)
        {
            shPlan = plan as SHPlan;
            tile = node.Tile;
        }

        public override double GeneralScore { get { return 2.0f; } }

        /// <summary>
        /// Accepts only a strictly better tile and uses the new tile's value as the score modifier.
        /// An equal value is rejected.
        /// </summary>
        public override bool Process()
        {
            double oldTileValue = EstimateMoveTileValue(shPlan, unit, unit.SafeTile);
            double newTileValue = EstimateMoveTileValue(shPlan, unit, tile);

            if (newTileValue <= oldTileValue)
            {
                return false;
            }

            scoreModifier = newTileValue;

            SHMoveAction move = new SHMoveAction(unit, tile, GarroTix.NetworkedCombatSystem.Model.TurnType.None);
            actions.Add(move);

            return true;
        }

        /// <summary>
        /// Sums 1/(marine distance) + 2/(attack zone distance), plus 0.5 when the blip's full
        /// capacity fits around the tile. For example, distances 4 and 5 give 0.25 + 0.4 = 0.65, or
        /// 1.15 when the blip fits. A distance of 0 makes its term positive infinity.
        /// </summary>
        public static double EstimateMoveTileValue(SHPlan plan, SHUnit unit, SHTileModel tile)
        {
            double estimation = 0;

            double distanceToClosestMarine = plan.EstimateDistanceToClosestMarine(tile);
            estimation += 1.0f / distanceToClosestMarine;

            double attackZoneDistance = plan.EstimateDistanceToClosestAttackZone(tile);
            estimation += 2.0f / attackZoneDistance;

            int capacity = unit.BlipCapacity;
            List<SHTileModel> tilesToPlace = BlipRevealTask.GetTilesToPlace(tile, capacity);
            if (tilesToPlace.Count >= capacity)
            {
                estimation += 0.5;
            }

            return estimation;
        }
    }

    /// <summary>
    /// General score is +5, or −5 when marked as a low-priority fallback.
    /// </summary>
    public class BlipRevealTask : UnitTask
    {
        bool broodlord;
        bool lowPriority;

        public BlipRevealTask(BasePlan plan, SHUnit unit, bool broodlord) : base(plan, unit, unit.AIData.Group)
        {
            this.broodlord = broodlord;
        }

        public override double GeneralScore { get { return lowPriority ? -5.0f : 5.0f; } }

        public void SetLowPriority()
        {
            lowPriority = true;
        }

        /// <summary>
        /// Needs at least 6 AP. On the board, a flamed tile rejects the reveal. A broodlord reveal
        /// uses only the blip's own tile, and other reveals use the placement tiles. A free blip
        /// passes a null tile list to the action.
        /// </summary>
        public override bool Process()
        {
            scoreModifier = 0;

            if (unit.AP < 6)
            {
                return false;
            }

            List<SHTileModel> tilesToPlace = null;

            if (!unit.IsFree())
            {
                if (unit.SafeTile.Flamed)
                {
                    return false;
                }

                if (broodlord)
                {
                    tilesToPlace = new List<SHTileModel> { unit.SafeTile };
                }
                else
                {
                    tilesToPlace = GetTilesToPlace(unit.SafeTile, unit.BlipCapacity);
                }

                if (tilesToPlace.Count == 0)
                {
                    return false;
                }
            }

            BlipRevealAction revealAction = new BlipRevealAction(unit, tilesToPlace);
            revealAction.Broodlord = broodlord;

            actions.Add(revealAction);

            return true;
        }

        /// <summary>
        /// Always starts with the blip's own tile. For capacity above 1, it adds neighbours that
        /// can hold a unit, are reachable without crossing objects, flame or doors, and are outside
        /// marine LoS, stopping at capacity. It may return fewer tiles than the capacity. It
        /// recomputes LoS on each call.
        /// </summary>
        public static List<SHTileModel> GetTilesToPlace(SHTileModel blipTile, int capacity)
        {
            List<SHTileModel> tilesToPlace = new List<SHTileModel>();
            tilesToPlace.Add(blipTile);

            Dictionary<int, SHTileModel> losTiles = ActionHelper.Instance.GetMarinesLosTiles();

            if (capacity > 1)
            {
                foreach (SHTileModel nextTile in blipTile.GetNeighbours())
                {
                    if (!nextTile.CanPlaceUnit())
                    {
                        continue;
                    }

                    // Do not use CanMove here, otherwise Blip will try to place inside an object.
                    if (!nextTile.IsAccessible(blipTile, TileAccessFlags.TestObjects | TileAccessFlags.TestFlame | TileAccessFlags.TestDoors))
                    {
                        continue;
                    }

                    if (losTiles.ContainsKey(nextTile.Id))
                    {
                        continue;
                    }

                    tilesToPlace.Add(nextTile);
                    if (tilesToPlace.Count == capacity)
                    {
                        break;
                    }
                }
            }

            return tilesToPlace;
        }

    }

    /// <summary>
    /// Proposes a melee attack toward one neighbouring tile, which may require turning first. Its
    /// general score is 5.
    /// </summary>
    public class CloseAttackTask : UnitTask
    {
        SHTileModel tile;
        UnitDirections dir;

        public CloseAttackTask(BasePlan plan, SHUnit unit, UnitDirections dir, SHTileModel tile) : base(plan, unit, unit.AIData.Group)
        {
            this.tile = tile;
            this.dir = dir;
        }

        public override double GeneralScore { get { return 5.0f; } }

        /// <summary>
        /// An attack costs 1 AP, plus 1 AP when the turn is not free or is 180°. For example, a
        /// free 90° turn costs 1 in total and a 180° turn costs 2. A door in an attack zone adds 4
        /// to the score; elsewhere only a jammed door qualifies, and it gets no bonus.
        /// </summary>
        bool ProcessDoor()
        {
            SHDoor door = tile.GetLevelObject<SHDoor>();
            if (door == null)
            {
                return false;
            }

            if (!door.CanBeAttacked(unit, unit.GetCloseWeapon()))
            {
                return false;
            }

            TurnType turnType = TurnUnitAction.GetTurnType(unit.Direction, dir);

            int ap = 1;
            if (turnType != TurnType.None)
            {
                if (!unit.HasFreeTurn || (turnType == TurnType.Turn180))
                {
                    ap++;
                }
            }
            if (unit.AP < ap)
            {
                return false;
            }

            ZoneEntity zone = door.Tile.GetAIZone();
            if (zone != null && zone.AIType == AIZoneType.AttackZone)
            {
                scoreModifier += 4;
            }
            else if (!door.Jammed)
            {
                return false;
            }

            if (turnType != TurnType.None)
            {
                actions.Add(new TurnUnitAction(unit, turnType) { ForceSync = true });
            }

            actions.Add(new ActivateItemAction(unit, tile, unit.GetCloseWeapon()));

            return true;
        }

        /// <summary>
        /// An empty tile with no attackable object falls back to a door attack. Unit targets must
        /// be conscious enemies. Object targets need servo-skull logic with a positive Field.
        /// </summary>
        public override bool Process()
        {
            if (tile.IsEmpty() && tile.AttackableObjectUnit == null)
            {
                return ProcessDoor();
            }

            SHUnit target = !tile.IsEmpty() ? tile.Unit : tile.AttackableObjectUnit;

            if (!target.ObjectUnit)
            {
                if (!target.IsEnemy(unit))
                {
                    return false;
                }

                if (target.Unconscious)
                {
                    return false;
                }
            }
            else
            {
                if (target.ServoSkullLogic == null)
                {
                    return false;
                }
                else if (target.ServoSkullLogic.Field <= 0)
                {
                    return false;
                }
            }

            SHWeapon weapon = unit.GetCloseWeapon();
            if (weapon == null)
            {
                return false;
            }
            if (!weapon.CanShoot())
            {
                return false;
            }

            // Against a unit with 1 AP or less, a turn is allowed only if it is free and not 180°.
            TurnType turnType = TurnUnitAction.GetTurnType(unit.Direction, dir);
            if (!target.ObjectUnit && turnType != TurnType.None && unit.AP <= 1)
            {
                if (!unit.HasFreeTurn || (turnType == TurnType.Turn180))
                {
                    return false;
                }
            }

            // Attacking an object already being faced needs the AP that AttackObjectAction.GetAP
            // reports.
            if (target.ObjectUnit && turnType == TurnType.None && unit.AP < AttackObjectAction.GetAP(unit))
            {
                return false;
            }


            scoreModifier = EstimateAttackValue(unit, target);

            // A turn is queued first. Against an object, a turn that cannot be combined with the
            // attack ends the task after the turn only.
            bool turnAndAttack = false;
            if (turnType != TurnType.None)
            {
                turnAndAttack = unit.HasFreeTurn && (turnType != TurnType.Turn180);
                actions.Add(new TurnUnitAction(unit, turnType) { ForceSync = true });
            }

            if (target.ObjectUnit && turnType != TurnType.None && !turnAndAttack)
            {
                return true;
            }
            // Against a unit with 0 AP, this returns true with only the actions queued so far.
            if (!target.ObjectUnit && unit.AP == 0)
            {
                return true;
            }

            if (!target.ObjectUnit)
            {
                actions.Add(new ActivateItemAction(unit, tile, weapon));
            }
            else
            {
                actions.Add(new AttackObjectAction(unit, target));
            }

            return true;
        }

        /// <summary>
        /// Adds 0.5 when AP is above 2 and the attack is not a front assault, 1 for a SpaceMarine
        /// or a ServoSkullBundle, and 2 for a Librarian or a FlamerMarine. For example, a Librarian
        /// hit from behind with 3 AP scores 2.5.
        /// </summary>
        public static double EstimateAttackValue(SHUnit unit, SHUnit target)
        {
            double estimation = 0;

            if (unit.AP > 2 && !SHWeapon.IsFrontAssault(target, unit))
            {
                estimation += 0.5;
            }
            if (target.ClassID == UnitClassID.SpaceMarine)
            {
                estimation += 1;
            }
            if (target.SHID == UnitSHID.ServoSkullBundle)
            {
                estimation += 1;
            }
            if (target.ClassID == UnitClassID.Librarian)
            {
                estimation += 2;
            }
            if (target.ClassID == UnitClassID.FlamerMarine)
            {
                estimation += 2;
            }

            return estimation;
        }
    }
}
