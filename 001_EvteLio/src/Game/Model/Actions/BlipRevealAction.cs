/*
 * Resolves the reveal of a blip, which turns one hidden unit into the real units it stands for, as
 * a serializable, undoable action. Execute chooses among four paths from the voluntary flag,
 * whether the unit is free and whether it is AI-controlled. The lurk-zone, player and AI paths can
 * add a broodlord in place of the blip's usual units when the Broodlord flag has been set. The
 * involuntary path picks placement tiles itself: the blip tile first, then neighbours ordered by
 * estimated marine distance. Each path removes the blip from its tile or lurk place, raises the
 * static events and kills the blip, and most register a result event with Combat.ActionResolver.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using GarroTix.NetworkedCombatSystem.GameActions;

namespace Game.Model.Actions
{
    /// <summary>
    /// This action serves for revealing of a blip.
    /// </summary>
    [Serializable]
    public class BlipRevealAction : BaseAction, IAction
    {
        /// <summary>
        /// Stores only the id, so Unit and SHUnit look the unit up again in GameModel on every
        /// access.
        /// </summary>
        private int unitId;
        private bool voluntary;
        /// <summary>
        /// Not set by either constructor; callers must set it through the Broodlord property before
        /// Execute for the broodlord branch to run.
        /// </summary>
        private bool broodlord;
        /// <summary>
        /// Stays null when the (unit, voluntary) constructor is used, so that action can never pass
        /// AreVoluntaryTilesValid on the AI path.
        /// </summary>
        [CustomSerializedAttribute]
        private List<int> tileIds;

        protected BlipRevealAction(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the list under the same "tileIds" key that GetObjectData writes, so the two
            // keys must stay in step.
            tileIds = SerializationHelper.DeserializeList<int>(info, "tileIds");
        }

        /// <summary>
        /// Constructor for voluntary reveal.
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="voluntary"></param>
        public BlipRevealAction(GameUnit unit, bool voluntary) : base(unit.OwnerId)
        {
            // Leaves tileIds null; only the list constructor fills it.
            this.unitId = unit.Id;
            this.voluntary = voluntary;
        }

        /// <summary>
        /// Constructor for voluntary broodlord reveal with selection of tiles to place.
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="tilesToPlace"></param>
        public BlipRevealAction(GameUnit unit, List<SHTileModel> tilesToPlace) : base(unit.OwnerId)
        {
            this.unitId = unit.Id;
            tileIds = new List<int>();
            // A null list yields an empty tileIds rather than null, so AreVoluntaryTilesValid
            // still accepts it and the AI path places no unit.
            if (tilesToPlace != null)
            {
                foreach (var tile in tilesToPlace)
                {
                    tileIds.Add(tile.Id);
                }
            }
            this.voluntary = true;
        }

        /// <summary>
        /// Static events, so subscribers are shared by every instance and stay attached until they
        /// unsubscribe.
        /// </summary>
        public static event BlipEvent OnBlipRevealed;
        public static event BlipEvent OnGenestealerReveled;

        public delegate void BlipEvent(SHUnit unit);

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            SerializationHelper.SerializeList(info, "tileIds", tileIds);
        }

        #region IAction implementation

        public override void Execute()
        {
            SHUnit unit = SHUnit;

            // Free units take the lurk-zone path even when AI-controlled, because IsFree is tested
            // before the controller.
            if (voluntary)
            { // reveal voluntarily
                if (unit.IsFree())
                { // reveal lurker from zone
                    ExecuteLurkZone();
                }
                else if (unit.Controller == UnitControllerType.AI)
                {
                    ExecuteVoluntaryAI();
                }
                else
                {
                    ExecuteVoluntary();
                }
            }
            else
            { // reveal eruptive
                ExecuteInvoluntary();
            }
        }

        public override GameUnit Unit
        {
            get { return GameModel.Instance.GetUnit(unitId); }
        }

        public SHUnit SHUnit
        {
            get
            {
                return Unit as SHUnit;
            }
        }

        public bool Voluntary
        {
            get { return voluntary; }
        }

        public bool Broodlord
        {
            // Read by the voluntary paths to swap the blip's units for a single broodlord.
            get { return broodlord; }
            set { broodlord = value; }
        }

        /// <summary>
        /// Returns tiles to place blips voluntarily.
        /// Blip tile receives the first spot to avoid automatic removal.
        /// </summary>
        /// <returns></returns>
        public static ArrayList GetTilesToPlaceVoluntary(SHTileModel blipTile, int remainToPlaceCount)
        {
            // Returns an untyped ArrayList whose entries are SHTileModel.
            ArrayList tilesToPlace = new ArrayList();
            // With nothing left to place, even the blip tile is not offered.
            if (remainToPlaceCount == 0)
                return tilesToPlace;

            // blip tile
            tilesToPlace.Add(blipTile);
            var losTiles = ActionHelper.Instance.GetMarinesLosTiles();

            // With one unit left and an empty blip tile, only the blip tile is returned;
            // neighbours are added when more units remain or the blip tile is already occupied.
            if (remainToPlaceCount > 1 || !blipTile.IsEmpty())
            { // more idle blips to place and other blips do not occupy blip tile or last blip is forcefully placed on occupied blip tile
                var tiles = blipTile.GetNeighbours();
                foreach (SHTileModel tile in tiles)
                {
                    if (!tile.CanPlaceUnit())
                        continue;
                    // These two checks keep placement on the same layer, so air-duct tiles and
                    // ordinary tiles never mix.
                    if (blipTile.IsAirDuct && !tile.IsAirDuct)
                        continue;
                    if (!blipTile.IsAirDuct && tile.IsAirDuct)
                        continue;
                    // Unlike the involuntary version, tiles seen by marines are excluded here.
                    if (losTiles.ContainsKey(tile.Id))
                        continue;
                    if (!tile.IsAccessible(blipTile, TileAccessFlags.TestObjects | TileAccessFlags.TestFlame | TileAccessFlags.TestDoors))
                        continue;
                    tilesToPlace.Add(tile);
                }
            }

            return tilesToPlace;
        }

        /// <summary>
        /// Same neighbour rules as the voluntary version but without the line-of-sight filter, and
        /// capacity 1 or less yields only the blip tile.
        /// </summary>
        private static ArrayList GetTilesToPlaceInvoluntary(SHTileModel blipTile, int capacity)
        {
            ArrayList tilesToPlace = new ArrayList();
            tilesToPlace.Add(blipTile);
            if (capacity > 1)
            {
                var tiles = blipTile.GetNeighbours();
                foreach (SHTileModel tile in tiles)
                {
                    if (!tile.CanPlaceUnit())
                        continue;
                    if (blipTile.IsAirDuct && !tile.IsAirDuct)
                        continue;
                    if (!blipTile.IsAirDuct && tile.IsAirDuct)
                        continue;
                    if (!tile.IsAccessible(blipTile, TileAccessFlags.TestObjects | TileAccessFlags.TestFlame | TileAccessFlags.TestDoors))
                        continue;
                    tilesToPlace.Add(tile);
                }
            }
            return tilesToPlace;
        }

        private void ExecuteVoluntary()
        {
            SHUnit unit = SHUnit;
            // An illegal result is registered and nothing changes when the unit cannot act or
            // lacks its full move AP.
            if (!unit.CanGo())
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            if (unit.AP < unit.GetMoveAP())
            {
                Debug.LogError("Blip cannot reveal voluntary when it has not the full AP !");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            // The tile is captured before RemoveUnit so it can still be handed to BlipRevealPhase.
            SHTileModel blipTile = unit.SafeTile;
            blipTile.RemoveUnit(unit);
            if (OnBlipRevealed != null) OnBlipRevealed(unit);

            List<SHUnit> placingUnits = null;

            if (!broodlord)
            {
                placingUnits = SHModel.Instance.GetAllUnitsForBlip(unit);
            }
            else
            {
                SHModel.Instance.DetachUnitsForBlip(unit);
                // placingUnits is always null at this point, so a fresh list is created.
                if (placingUnits == null)
                    placingUnits = new List<SHUnit>();
                else
                    placingUnits.Clear();

                SHUnit broodlordUnit = SHModel.Instance.AddBroodlord(unit);
                placingUnits.Add(broodlordUnit);

                SHModel.Instance.GenestealerData.BroodlordRevealed = true;
                if (OnGenestealerReveled != null) OnGenestealerReveled(broodlordUnit);
            }

            // full AP for user-based genestealers
            foreach (var b in placingUnits) b.ResetAP(false);

            // blips has no AP more
            unit.SetAP(0);

            // kill the unit and locate new ones
            Combat.TurnController.UnitRemoveAPQueued(unit);
            // The blip is killed before the phase change, and the tile placement is left to the
            // BlipRevealPhase built from the blip, its old tile and the broodlord flag.
            unit.KillUnit();

            SHModel.Instance.SetPhase(new BlipRevealPhase(unit, blipTile, broodlord));

            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }

        private void ExecuteVoluntaryAI()
        {
            SHUnit unit = SHUnit;
            List<SHUnit> placedUnits = new List<SHUnit>();

            List<SHUnit> placingUnits = null;
            if (!broodlord)
            {
                placingUnits = SHModel.Instance.GetAllUnitsForBlip(unit);
            }
            else
            {
                SHModel.Instance.DetachUnitsForBlip(unit);
                if (placingUnits == null)
                    placingUnits = new List<SHUnit>();
                else
                    placingUnits.Clear();
                SHUnit broodlordUnit = SHModel.Instance.AddBroodlord(unit);
                placingUnits.Add(broodlordUnit);
                SHModel.Instance.GenestealerData.BroodlordRevealed = true;
            }

            // Validation runs before the blip is killed, so a rejected tile list leaves the blip
            // alive on its tile with an illegal result registered.
            if (!AreVoluntaryTilesValid(unit.SafeTile, placingUnits.Count))
            {
                Debug.LogError("Invalid tiles for voluntary blip reveal !");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            // blips has no AP more
            unit.SetAP(0);

            // kill the unit and locate new ones
            Combat.TurnController.UnitRemoveAPQueued(unit);
            unit.KillUnit();

            // blips has to be revealed because it does not have FoV (cannot be revealed at FoV:OnTurnStart as in regular units)
            Combat.ActionResolver.RegisterResultEvent(new PoseUnitEvent(unit));
            // Both events use unit.SafeTile, read after KillUnit but before RemoveUnit clears the
            // blip from the tile.
            Combat.ActionResolver.RegisterResultEvent(new BlipRevealedEvent(unit, unit.SafeTile, broodlord));
            unit.SafeTile.RemoveUnit(unit);
            if (OnBlipRevealed != null) OnBlipRevealed(unit);

            // Each id takes the next unit from the front of placingUnits; validation already
            // capped tileIds.Count at the unit count, so indexing cannot run past the list. Units
            // beyond the number of ids are not placed here.
            foreach (int toPlaceId in tileIds)
            {
                SHTileModel tile = SHModel.Instance.GetTile(toPlaceId);
                SHUnit genUnit = placingUnits[0];
                placingUnits.RemoveAt(0);
                genUnit.ResetAP(false);
                tile.PoseUnit(genUnit);
                // Faces each placed unit towards the accessible neighbour tile closest to a
                // marine.
                genUnit.Direction = this.CalculateVoluntaryRevealDirection(genUnit);
                genUnit.AIData.State = Game.AI.AIUnitState.Enraged;
                genUnit.AIData.Group = unit.AIData.Group;
                placedUnits.Add(genUnit);
                Combat.ActionResolver.RegisterResultEvent(new PoseUnitEvent(genUnit, tile));

                if (OnGenestealerReveled != null) OnGenestealerReveled(genUnit);
            }
        }

        private void ExecuteInvoluntary()
        {
            SHUnit unit = SHUnit;
            SHTileModel blipTile = unit.SafeTile;

            // Compared before any change: the revealed units get full AP only when the blip still
            // had its whole move AP and the current player's faction is Faction2.
            bool allAP = unit.AP == unit.GetMoveAP();
            bool isHuman = Combat.TurnController.GetCurrentPlayer().Faction == UnitFaction.Faction2;

            blipTile.RemoveUnit(unit);
            if (OnBlipRevealed != null) OnBlipRevealed(unit);
            Combat.ActionResolver.RegisterResultEvent(new PoseUnitEvent(unit));
            Combat.ActionResolver.RegisterResultEvent(new BlipRevealedEvent(unit, blipTile));

            // Example: capacity 3 with four valid neighbours gives five tiles, which the filter
            // cuts to three; capacity 1 gives just the blip tile and skips the filter.
            ArrayList tilesToPlace = GetTilesToPlaceInvoluntary(blipTile, unit.BlipCapacity);
            ArrayList tilesToPlace2 = null;
            if (tilesToPlace.Count > 1)
            {
                tilesToPlace2 = FilterInvoluntaryTiles(tilesToPlace, blipTile, unit.BlipCapacity);
            }
            else
            {
                tilesToPlace2 = tilesToPlace;
            }

            List<SHUnit> placedUnits = new List<SHUnit>();

            // Units are consumed one per tile from the front of this list, so it must hold at
            // least as many units as tilesToPlace2 has tiles, or indexing throws.
            List<SHUnit> placingUnits = SHModel.Instance.GetAllUnitsForBlip(unit);
            foreach (SHTileModel tile in tilesToPlace2)
            {
                SHUnit genUnit = placingUnits[0];
                placingUnits.RemoveAt(0);
                if (isHuman && allAP)
                {
                    genUnit.ResetAP(false);
                }
                else
                {
                    genUnit.SetAP(0);
                }
                tile.PoseUnit(genUnit);
                genUnit.Direction = GameUnit.RandomDirection;
                // AIData is checked here, unlike the other paths, because player-controlled units
                // may have none.
                if (genUnit.AIData != null)
                {
                    genUnit.AIData.State = Game.AI.AIUnitState.Enraged;
                    genUnit.AIData.Group = unit.AIData.Group;
                }
                placedUnits.Add(genUnit);
                Combat.ActionResolver.RegisterResultEvent(new PoseUnitEvent(genUnit, tile));

                if (OnGenestealerReveled != null) OnGenestealerReveled(genUnit);
            }

            // blips has no AP more
            if (isHuman)
            {
                // The blip's AP is cleared and its removal queued only when it is the unit whose
                // turn is running.
                if (Combat.TurnController.GetCurrentUnit() == unit)
                {
                    unit.SetAP(0);
                    Combat.TurnController.UnitRemoveAPQueued(unit);
                }
            }

            unit.KillUnit();

            // Overwatch checks run after every unit is placed and the blip is killed; the attack
            // events returned through the out parameter are not used.
            foreach (SHUnit sh_unit in placedUnits)
            {
                List<AttackEvent> attackEvents;
                sh_unit.CheckOverwatchAttacksOnMe(true, out attackEvents);
            }

            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }

        private bool AreVoluntaryTilesValid(SHTileModel blipTile, int unitCount)
        {
            // Rejects a missing list or tile and more ids than units to place; an empty list
            // passes.
            if (tileIds == null || blipTile == null || tileIds.Count > unitCount)
                return false;

            // Allowed tiles are the blip tile and its direct neighbours; layer, line of sight and
            // accessibility are not checked here.
            List<int> allowedIds = new List<int>();
            allowedIds.Add(blipTile.Id);
            foreach (SHTileModel neighbour in blipTile.GetNeighbours())
            {
                if (neighbour != null) allowedIds.Add(neighbour.Id);
            }

            List<int> usedIds = new List<int>();
            foreach (int id in tileIds)
            {
                SHTileModel tile = SHModel.Instance.GetTile(id);
                // Example: with unitCount 3, tileIds [blip, n1, n1] fails on the second n1 as a
                // duplicate, and an id whose tile cannot be found also fails.
                if (tile == null || !allowedIds.Contains(tile.Id) || usedIds.Contains(tile.Id))
                    return false;
                usedIds.Add(tile.Id);
            }
            return true;
        }

        private UnitDirections CalculateVoluntaryRevealDirection(SHUnit unit)
        {
            SHTileModel currentTile = unit.SafeTile;
            UnitDirections retDir = UnitDirections.None;
            // Starts high so the first accessible direction always wins; on equal distances the
            // earlier enum value is kept.
            double minimalDistance = int.MaxValue;

            foreach (UnitDirections dir in Enum.GetValues(typeof(UnitDirections)))
            {
                if (dir == UnitDirections.None) continue;

                SHTileModel candidateTile = currentTile.GetTileInDirection(dir);
                // TileAccessFlags.None makes this a plain access test, without the object, flame
                // or door checks used when choosing placement tiles.
                if (candidateTile == null || !candidateTile.IsAccessible(currentTile, TileAccessFlags.None)) continue;

                double estimatedDistance = ActionHelper.Instance.EstimateDistanceToClosestMarine(candidateTile, false);
                if (estimatedDistance < minimalDistance)
                {
                    minimalDistance = estimatedDistance;
                    retDir = dir;
                }
            }

            // Falls back to a random facing when no neighbouring tile is accessible.
            if (retDir == UnitDirections.None) retDir = GameUnit.RandomDirection;
            return retDir;
        }

        private void ExecuteLurkZone()
        {
            SHUnit unit = SHUnit;
            // Units go into the lurk place rather than onto map tiles, so no tile lists or
            // PoseUnit events are involved.
            LurkPlace lurkPlace = unit.LurkPlace;
            List<SHUnit> placingUnits = null;

            if (!broodlord)
            {
                placingUnits = SHModel.Instance.GetAllUnitsForBlip(unit);
            }
            else
            {
                SHModel.Instance.DetachUnitsForBlip(unit);
                if (placingUnits == null)
                    placingUnits = new List<SHUnit>();
                else
                    placingUnits.Clear();
                SHUnit broodlordUnit = SHModel.Instance.AddBroodlord(unit);
                placingUnits.Add(broodlordUnit);
                SHModel.Instance.GenestealerData.BroodlordRevealed = true;
            }

            // full AP for user-based genestealers
            foreach (var b in placingUnits)
            {
                b.ResetAP(false);
                lurkPlace.PlaceUnit(b);
                // Only AI-controlled blips pass their group and enraged state on to the new units.
                if (unit.Controller == UnitControllerType.AI)
                {
                    b.AIData.Group = unit.AIData.Group;
                    b.AIData.State = Game.AI.AIUnitState.Enraged;
                }

                if (OnGenestealerReveled != null) OnGenestealerReveled(b);
            }

            lurkPlace.RemoveUnit(unit);
            if (OnBlipRevealed != null) OnBlipRevealed(unit);

            unit.KillUnit();

            // select first one
            SHTurnController.Instance.SelectUnitQueued(placingUnits[0]);

            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }

        public override bool IsUndoable()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Keeps the blip tile first, then adds neighbours in the comparer's order until the list
        /// holds capacity tiles.
        /// </summary>
        private static ArrayList FilterInvoluntaryTiles(ArrayList tiles, SHTileModel blipTile, int capacity)
        {
            ArrayList tiles2 = new ArrayList();
            // blip tile
            tiles2.Add(blipTile);

            List<InvoluntaryTileStructure> resallTiles = new List<InvoluntaryTileStructure>();
            foreach (SHTileModel tile in tiles)
            {
                // The blip tile is already in the result, so it is skipped to avoid adding it
                // twice.
                if (tile == blipTile)
                {
                    continue;
                }
                double distance = ActionHelper.Instance.EstimateDistanceToClosestMarine(tile, false);
                InvoluntaryTileStructure its = new InvoluntaryTileStructure(tile, distance);
                resallTiles.Add(its);
            }
            //lets sort resultTiles
            resallTiles.Sort(new TileByDistanceComparer());
            // counter starts at 1 for the blip tile and rises before each add. Example: capacity 3
            // stops after two neighbours, giving three tiles, and fewer neighbours end the loop
            // sooner.
            int counter = 1;
            foreach (InvoluntaryTileStructure it in resallTiles)
            {
                counter++;
                tiles2.Add(it.Tile);
                if (counter == capacity)
                    break;
            }

            return tiles2;
        }

        //helper class
        class InvoluntaryTileStructure
        {
            /// <summary>
            /// Distance cached once per tile so the sort does not estimate it again on every
            /// comparison.
            /// </summary>
            private double distance;
            private SHTileModel tile;

            public InvoluntaryTileStructure(SHTileModel tile, double distance)
            {
                this.tile = tile;
                this.distance = distance;
            }

            public double Distance
            {
                get { return distance; }
            }

            public SHTileModel Tile
            {
                get { return tile; }
            }
        }

        //helper class
        class TileByDistanceComparer : IComparer<InvoluntaryTileStructure>
        {
            public TileByDistanceComparer()
            {
            }

            public int Compare(InvoluntaryTileStructure x, InvoluntaryTileStructure y)
            {
                // Returns a positive value when y is farther, so larger distances sort first;
                // differences below 0.5 round to zero and those tiles count as equal.
                return Convert.ToInt32(Math.Round(y.Distance - x.Distance));
            }
        }
    }
}
