/*
 * Keeps two unit lists, one for Faction1 (player) units and one for Faction2 (AI) units, plus a
 * cached line-of-sight tile list per unit, so other code can ask whether a tile is seen by either
 * side. Start creates the collections and subscribes to unit, blip and event-manager notifications
 * that add units through OnUnitBecomesAlive or remove them through OnUnitKilled; OnDestroy
 * detaches them again. Changes that can alter visibility mark every cached line of sight as stale
 * rather than recomputing it at once. Update then recomputes one stale entry every few frames, and
 * the tile queries refresh stale entries before reading them.
 */
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace PS3
{
    public class AISharedData : Singleton<AISharedData>
    {
        public delegate void UnitListEvent(IEnumerable<SHUnit> updatedList);

        /// <summary>
        /// Both events pass the list itself, not a copy, after a unit is added to or removed from
        /// it.
        /// </summary>
        public static event UnitListEvent OnPlayerUnitsListChanged;
        public static event UnitListEvent OnAIPlayerUnitsListChanged;

        private List<SHUnit> m_aiUnits;
        private List<SHUnit> m_playerUnits;
        /// <summary>
        /// Frames counted since the last background line-of-sight refresh in Update.
        /// </summary>
        private int m_currentFrame = 0;
        /// <summary>
        /// An entry with Updated false is stale; one with Tiles null has been flagged but never
        /// computed.
        /// </summary>
        private Dictionary<SHUnit, LineOfSight> m_aiUnitsLoS;
        private Dictionary<SHUnit, LineOfSight> m_playerUnitsLoS;

        /// <summary>
        /// Update refreshes when the counter exceeds this; with 2 the counter runs 0, 1, 2, 3, so
        /// one refresh happens every fourth frame.
        /// </summary>
        public int UpdateFrameSkip = 2;

        //-----------------------------------------------------------------------------------

        public List<SHUnit> AIUnits { get { return m_aiUnits; } }
        public List<SHUnit> PlayerUnits { get { return m_playerUnits; } }

        //-----------------------------------------------------------------------------------

        public int CalculateGlobalGenestealersCount()
        {
            // Counts every Faction2 genestealer in the model, including dead and out-of-play ones.
            int result = 0;
            foreach (SHUnit u in SHModel.Instance.Units)
            {
                if (u.Faction == UnitFaction.Faction2 && u.ClassID == UnitClassID.Genestealer)
                {
                    result++;
                }
            }

            return result;
        }

        public int CalculatePooledGenestealersCount()
        {
            // Counts Faction2 genestealers that are out of play but not dead.
            int result = 0;
            foreach (SHUnit u in SHModel.Instance.Units)
            {
                if (u.Faction == UnitFaction.Faction2 && u.ClassID == UnitClassID.Genestealer && u.IsOutOfPlay() && !u.IsDead())
                {
                    result++;
                }
            }

            return result;
        }

        public int CalculateGenestealersInPlayCount()
        {
            // Unlike the two counts above, this walks only the cached AI list, so it reflects
            // UpdateData and the events received since.
            int result = 0;

            foreach (SHUnit u in m_aiUnits)
            {
                if (u.ClassID == UnitClassID.Genestealer && !u.IsOutOfPlay() && !u.IsDead())
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// After clearing, OnTurnStarted finds both lists empty and rebuilds them at the next turn.
        /// </summary>
        public void ClearData()
        {
            m_aiUnitsLoS.Clear();
            m_playerUnitsLoS.Clear();
            m_aiUnits.Clear();
            m_playerUnits.Clear();
        }

        public void OnTurnStarted(Player player)
        {
            // Populate units lists thottling.
            if (m_aiUnits.Count == 0 && m_playerUnits.Count == 0)
            {
                // Rebuilding happens only while both lists are empty, such as before the first
                // turn or after ClearData; later changes arrive through the subscribed events.
                UpdateData();
                FlagAsOutdatedLoSAll(); // In case there were some update event fired before updating.
            }
        }

        public void OnUnitKilled(SHUnit unit)
        {
            // Every cached sight is marked stale on any removal, before the removed unit's own
            // entry is dropped below.
            FlagAsOutdatedLoSAll();

            // A unit of neither faction only causes the flagging above.
            if (unit.Faction == UnitFaction.Faction1)
            {
                m_playerUnits.Remove(unit);
                m_playerUnitsLoS.Remove(unit);

                if (OnPlayerUnitsListChanged != null)
                {
                    OnPlayerUnitsListChanged(m_playerUnits);
                }
            }
            else if (unit.Faction == UnitFaction.Faction2)
            {
                m_aiUnits.Remove(unit);
                m_aiUnitsLoS.Remove(unit);

                if (OnAIPlayerUnitsListChanged != null)
                {
                    OnAIPlayerUnitsListChanged(m_aiUnits);
                }
            }
        }

        public void OnUnitBecomesAlive(SHUnit unit)
        {
            // A null unit is ignored.
            if (unit == null)
            {
                return;
            }

            // Only a genestealer in play invalidates cached sight; other arrivals leave the caches
            // as they are.
            if (!unit.IsOutOfPlay() && unit.ClassID == UnitClassID.Genestealer)
            {
                FlagAsOutdatedLoSAll();
            }

            // The Contains checks make repeated notifications harmless: a unit is added once and
            // the change event fires only on an actual add.
            if (unit.Faction == UnitFaction.Faction1 && !m_playerUnits.Contains(unit))
            {
                m_playerUnits.Add(unit);
                if (OnPlayerUnitsListChanged != null)
                {
                    OnPlayerUnitsListChanged(m_playerUnits);
                }
            }
            else if (unit.Faction == UnitFaction.Faction2 && !m_aiUnits.Contains(unit))
            {
                m_aiUnits.Add(unit);
                if (OnAIPlayerUnitsListChanged != null)
                {
                    OnAIPlayerUnitsListChanged(m_aiUnits);
                }
            }
        }

        public void UpdateData()
        {
            // Generate genestealers list.
            m_aiUnits.Clear(); // Reset lists leaving them empty.
            // Each list is refilled from the model through OnUnitBecomesAlive, which raises the
            // change event once per unit added.
            foreach (SHUnit unit in SHModel.Instance.Units)
            {
                if (unit.Faction == UnitFaction.Faction2)
                {
                    if (PlayableUnit(unit))
                    {
                        OnUnitBecomesAlive(unit);
                    }
                }
            }

            // Generate terminators list.
            m_playerUnits.Clear(); // Reset lists leaving them empty.
            foreach (SHUnit unit in SHModel.Instance.Units)
            {
                if (unit.Faction == UnitFaction.Faction1)
                {
                    if (PlayableUnit(unit))
                    {
                        OnUnitBecomesAlive(unit);
                    }
                }
            }
        }

        private bool PlayableUnit(SHUnit unit)
        {
            // A unit needs a controller and must be alive; Faction1 units must also not be object
            // units, Faction2 units must be conscious and not free without a lurk place, and any
            // other faction never qualifies.
            bool notDeadAndOwnedByPlayer = unit.Controller != UnitControllerType.None && !unit.IsDead();
            if (unit.Faction == UnitFaction.Faction1)
            {
                return notDeadAndOwnedByPlayer && !unit.ObjectUnit;
            }
            else if (unit.Faction == UnitFaction.Faction2)
            {
                return notDeadAndOwnedByPlayer && unit.Conscious && !(unit.IsFree() && unit.LurkPlace == null);
            }

            return false;
        }

        // LINE OF SIGHT RELATED ------------------------------------

        public void UpdateTerminatorsLineOfSight(bool force)
        {
            // Out-of-play units are skipped; with force false only stale or missing entries are
            // recomputed.
            foreach (SHUnit u in m_playerUnits)
            {
                if (!u.IsOutOfPlay())
                {
                    UpdateLoS(u, force);
                }
            }
        }

        public void UpdateGenesetalersLineOfSight(bool force)
        {
            foreach (SHUnit u in m_aiUnits)
            {
                if (!u.IsOutOfPlay())
                {
                    UpdateLoS(u, force);
                }
            }
        }

        public bool IsInLineOfSightOfTerminator(SHTileModel tile)
        {
            // Stale player sight is refreshed first, then every entry is scanned; entries still
            // holding null Tiles are skipped.
            UpdateTerminatorsLineOfSight(false);

            foreach (KeyValuePair<SHUnit, LineOfSight> los in m_playerUnitsLoS)
            {
                if (los.Value.Tiles != null && los.Value.Tiles.Contains(tile))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsInLineOfSightOfGenestealer(SHTileModel tile)
        {
            // Same scan as the terminator query, over the AI cache.
            UpdateGenesetalersLineOfSight(false);

            foreach (KeyValuePair<SHUnit, LineOfSight> los in m_aiUnitsLoS)
            {
                if (los.Value.Tiles != null && los.Value.Tiles.Contains(tile))
                {
                    return true;
                }
            }

            return false;
        }

        public List<SHTileModel> GetLineOfSight(SHUnit unit)
        {
            // Fresh cached tiles are returned as they are, otherwise a recompute is forced; any
            // faction other than Faction1 uses the AI cache.
            Dictionary<SHUnit, LineOfSight> map;
            if (unit.Faction == UnitFaction.Faction1)
            {
                map = m_playerUnitsLoS;
            }
            else
            {
                map = m_aiUnitsLoS;
            }

            LineOfSight los;
            if (map.TryGetValue(unit, out los) && los.Updated)
            {
                return los.Tiles;
            }
            else
            {
                return UpdateLoS(unit, true);
            }
        }

        public List<SHTileModel> UpdateLoS(SHUnit unit, bool forceUpdate)
        {
            Dictionary<SHUnit, LineOfSight> map;
            if (unit.Faction == UnitFaction.Faction1)
            {
                map = m_playerUnitsLoS;
            }
            else
            {
                map = m_aiUnitsLoS;
            }

            LineOfSight los;
            bool hasLoS = map.TryGetValue(unit, out los);
            // Sight is computed only for playable units that have a SafeTile, from that tile's
            // grid position and the unit's direction.
            bool isPlayableUnit = PlayableUnit(unit) && unit.SafeTile != null;
            // An existing entry is recomputed when forced or stale.
            if (hasLoS && (forceUpdate || !los.Updated) && isPlayableUnit)
            {
                los.Tiles = TilemapTools.CalculateTilesInLineOfSight(GameModel.Instance.Grid, unit.SafeTile.GridPosition, unit.Direction);
                los.Updated = true;
            }
            else if (!hasLoS && isPlayableUnit)
            {
                // First computation for a playable unit with no entry yet.
                los = new LineOfSight();
                los.Tiles = TilemapTools.CalculateTilesInLineOfSight(GameModel.Instance.Grid, unit.SafeTile.GridPosition, unit.Direction);
                los.Updated = true;

                map.Add(unit, los);
            }
            else
            {
                // Otherwise the cache is not touched and an empty list is returned.
                los = new LineOfSight();
            }

            return los.Tiles;
        }

        public void FlagAsOutdatedLoS(SHUnit unit)
        {
            Dictionary<SHUnit, LineOfSight> map;
            if (unit.Faction == UnitFaction.Faction1)
            {
                map = m_playerUnitsLoS;
            }
            else
            {
                map = m_aiUnitsLoS;
            }

            LineOfSight los;
            // A missing unit gets a stale placeholder with null Tiles, which lets
            // GetFirstOutdatedUnit find it later.
            if (map.TryGetValue(unit, out los))
            {
                los.Updated = false;
            }
            else
            {
                los = new LineOfSight();

                los.Updated = false;
                los.Tiles = null;

                map.Add(unit, los);
            }
        }

        public void FlagAsOutdatedLoSAll()
        {
            foreach (SHUnit u in m_aiUnits)
            {
                FlagAsOutdatedLoS(u);
            }
            foreach (SHUnit u in m_playerUnits)
            {
                FlagAsOutdatedLoS(u);
            }
        }

        public SHUnit GetFirstOutdatedUnit()
        {
            LineOfSight los;

            // Player units are checked before AI units, so stale player entries are refreshed
            // first; units that are not playable are passed over even when stale.
            foreach (SHUnit u in m_playerUnits)
            {
                if (PlayableUnit(u) && m_playerUnitsLoS.TryGetValue(u, out los) && !los.Updated)
                {
                    return u;
                }
            }
            foreach (SHUnit u in m_aiUnits)
            {
                if (PlayableUnit(u) && m_aiUnitsLoS.TryGetValue(u, out los) && !los.Updated)
                {
                    return u;
                }
            }

            return null;
        }

        // MONOBEHAVIOR --------------------------------------------

        private void Update()
        {
            // Flag as updated one outdated LoS each X frames.
            if (m_currentFrame > UpdateFrameSkip)
            {
                SHUnit outdatedUnit = GetFirstOutdatedUnit();
                if (outdatedUnit != null)
                {
                    // The entry is stale, so the unforced call recomputes it.
                    UpdateLoS(outdatedUnit, false);
                }

                m_currentFrame = 0;
            }
            else
            {
                m_currentFrame++;
            }
        }

        private void Start()
        {
            // Lists and caches exist only from here on, so the other methods need Start to have
            // run.
            m_aiUnits = new List<SHUnit>();
            m_playerUnits = new List<SHUnit>();
            m_aiUnitsLoS = new Dictionary<SHUnit, LineOfSight>();
            m_playerUnitsLoS = new Dictionary<SHUnit, LineOfSight>();

            // These events are reached through their types and so are static; OnDestroy must
            // detach the same handlers, or the subscriptions outlive this object.
            SHUnit.OnUnitKilled += OnUnitKilled;
            SHUnit.OnUnitBecomesAlive += OnUnitBecomesAlive;
            Game.Model.Actions.BlipRevealAction.OnBlipRevealed += OnUnitKilled;
            Game.Model.Actions.BlipRevealAction.OnGenestealerReveled += OnUnitBecomesAlive;
            EventManager.OnUnitAdded += OnUnitBecomesAlive;
            EventManager.OnUnitRemoved += OnUnitKilled;
        }

        private void OnDestroy()
        {
            SHUnit.OnUnitKilled -= OnUnitKilled;
            SHUnit.OnUnitBecomesAlive -= OnUnitBecomesAlive;
            Game.Model.Actions.BlipRevealAction.OnBlipRevealed -= OnUnitKilled;
            Game.Model.Actions.BlipRevealAction.OnGenestealerReveled -= OnUnitBecomesAlive;
            EventManager.OnUnitAdded -= OnUnitBecomesAlive;
            EventManager.OnUnitRemoved -= OnUnitKilled;
        }

        // LOS class ------------------------------------------------

        private class LineOfSight
        {
            /// <summary>
            /// False means Tiles must be recomputed before use.
            /// </summary>
            public bool Updated;
            public List<SHTileModel> Tiles;

            public LineOfSight()
            {
                Updated = false;
                Tiles = new List<SHTileModel>();
            }
        }
    }
}
