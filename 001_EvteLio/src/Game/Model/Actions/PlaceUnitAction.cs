/*
 * Serializable player action that covers unit placement across several game phases: Execute reads
 * the current phase from SHModel and sends the call to initial squad deployment, blip reveal, blip
 * placement from the stack, or entry from a lurk place. The action only stores a unit id, a tile
 * id and flags, and resolves them against the live model when it runs. Results reach the client as
 * events registered on Combat.ActionResolver, and most branches end by setting a new phase. The
 * static PerformStaticDeploy and TerminatorsDeployFinished let other code run fixed
 * auto-deployment and the end-of-deployment phase switch without building an action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvteLio.MissionControlSystem;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using UnitControllerType = GarroTix.NetworkedCombatSystem.UnitControllerType;

namespace Game.Model.Actions {
    [Serializable]
    public class PlaceUnitAction : BaseAction {
        /// <summary>
        /// -1 means no unit or tile was given; constructors leave it there when the unit argument
        /// is null.
        /// </summary>
        private int unitId = -1;
        private int tileId = -1;

        /// <summary>
        /// When true the action finishes a step (end deployment, end reveal, end lurk-zone entry)
        /// instead of placing a unit.
        /// </summary>
        private bool confirm;
        private bool placeImmediately;
        /// <summary>
        /// Set at construction for non-confirm actions created during PlaceUnitsPhase, and reported
        /// by IsService.
        /// </summary>
        private bool serviceMode;


        /// <summary>
        /// Captured once at construction: only actions built during GamePhase are undoable, even if
        /// the phase changes before Execute runs.
        /// </summary>
        private bool isUndoable;

        /// <summary>
        /// Deserialization constructor; all work is passed to the base class.
        /// </summary>
        protected PlaceUnitAction(SerializationInfo info, StreamingContext context) : base(info, context) {
        }

        /// <summary>
        /// Builds a confirm-only action for the current player; it has no unit or tile, so unitId
        /// and tileId stay -1.
        /// </summary>
        public PlaceUnitAction(bool confirm) : base(Combat.TurnController.GetCurrentPlayer().Id) {
            this.confirm = confirm;

            if (!this.confirm && SHModel.Instance.IsPhase<PlaceUnitsPhase>()) {
                serviceMode = true;
            }

            SetUndoable();
        }

        /// <summary>
        /// Builds a placement on an explicit tile. The tile must not be null because its Id is read
        /// directly, while a null unit leaves unitId at -1. Since confirm is forced false here,
        /// serviceMode depends only on the phase.
        /// </summary>
        public PlaceUnitAction(GameUnit unit, SHTileModel tile, bool placeImmediately) : base(Combat.TurnController.GetCurrentPlayer().Id) {
            confirm = false;
            this.placeImmediately = placeImmediately;

            if (unit != null) {
                unitId = unit.Id;
            }
            tileId = tile.Id;

            if (!confirm && SHModel.Instance.IsPhase<PlaceUnitsPhase>()) {
                serviceMode = true;
            }

            SetUndoable();
        }

        public delegate void OnPlaceEvent(SHUnit unitPlaced);

        public static event OnPlaceEvent OnBlipPlacedOnLurkZone;

        /// <summary>
        /// Looked up by id on each access, so the action always sees the model's current object for
        /// that unit.
        /// </summary>
        public override GameUnit Unit => GameModel.Instance.GetUnit(unitId);

        /// <summary>
        /// Null when the unit is missing or is not an SHUnit.
        /// </summary>
        public SHUnit SHUnit => Unit as SHUnit;


        /// <summary>
        /// Targets the entry point of the unit's own lurk place, so LurkPlace must be set on a
        /// non-null unit. With a null unit both ids stay -1. confirm keeps its default false here.
        /// </summary>
        public PlaceUnitAction(SHUnit unit) : base(Combat.TurnController.GetCurrentPlayer().Id) {
            if (unit != null) {
                unitId = unit.Id;
                tileId = unit.LurkPlace.EntryPoint.Id;
            }

            if (!confirm && SHModel.Instance.IsPhase<PlaceUnitsPhase>()) {
                serviceMode = true;
            }

            SetUndoable();
        }


        /// <summary>
        /// Resolved by id on each access, like Unit.
        /// </summary>
        public SHTileModel Tile => SHModel.Instance.GetTile(tileId);

        public override bool IsUndoable() {
            return isUndoable;
        }

        private void SetUndoable() {
            isUndoable = SHModel.Instance.IsPhase<GamePhase>();
        }

        /// <summary>
        /// Branch order matters: PlaceUnitsPhase, BlipRevealPhase and PlaceBlipsFromStackPhase
        /// handle confirm themselves, while confirm is only tested for EnterFromLurkZonePhase. Any
        /// other phase registers ActionIllegalEvent and changes nothing.
        /// </summary>
        public override void Execute() {
            if (SHModel.Instance.IsPhase<PlaceUnitsPhase>()) {
                InitialPlace();
            }
            else if (SHModel.Instance.IsPhase<BlipRevealPhase>()) {
                BlipRevealPlace(SHModel.Instance.Phase as BlipRevealPhase);
            }
            else if (SHModel.Instance.IsPhase<PlaceBlipsFromStackPhase>()) {
                BlipToZonesPlace();
            }
            else if (SHModel.Instance.IsPhase<GamePhase>()) {
                EnterFromLurkPlace(SHUnit, true);
            }
            else if (confirm && SHModel.Instance.IsPhase<EnterFromLurkZonePhase>()) {
                EndDeployFromLurkZone();
            }
            else {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
            }
        }

        /// <summary>
        /// Used in half-team deployment: picks one free unit of the squad that has no reserved tile
        /// and places it straight onto a random free deploy tile. Does nothing if no such unit is
        /// left; logs an error if no tile is free.
        /// </summary>
        private void TeleportRandomUnit(Squad squad) {
            // The list holds all alive Faction1 units; the loop below does the filtering.
            ArrayList unitsWithoutTile = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction1);

            var list = new List<SHUnit>();
            foreach (SHUnit unit in unitsWithoutTile) {
                if (unit.IsFree() == false) continue;

                if (unit.TileToDeploy != null) continue;
                
                if (unit.Squad != squad) continue;

                
                list.Add(unit);
            }

            if (list.Count == 0) {
                return;
            }

            SHUnit randomUnit = list[Combat.Random.Next(list.Count)];
            SHTileModel freeTile = GetFreeDeployTile();
            if (freeTile == null) {
                Debugger.LogError("Cannot find deploy tile to teleport random unit ! Check the level has enough deploy zones !");
                return;
            }

            freeTile.PoseUnit(randomUnit);

            // Facing comes from the deploy zone when it defines one, otherwise a random direction
            // is used.
            DeployZoneEntity zone = freeTile.GetZone<DeployZoneEntity>();
            UnitDirections direction = zone.GetDirection();
            if (direction != UnitDirections.None) {
                randomUnit.Direction = direction;
            }
            else {
                randomUnit.Direction = GameUnit.RandomDirection;
            }

            Combat.ActionResolver.RegisterResultEvent(new TerminatorsSpawnEvent(new List<SHUnit> {randomUnit}, true, false));
        }

        /// <summary>
        /// Pools every empty tile of every deploy zone, skipping one-unit zones that already hold a
        /// unit, then picks uniformly among tiles. So larger zones are favoured: with 3 empty tiles
        /// in zone A and 1 in zone B, A is chosen 3 times in 4. Returns null when the pool is
        /// empty.
        /// </summary>
        private SHTileModel GetFreeDeployTile() {
            List<SHTileModel> emptyTiles = new List<SHTileModel>();
            foreach (DeployZoneEntity zone in SHModel.Instance.DeployZones) {
                if (zone.OneUnitOnly && zone.IsOccupied()) continue;

                foreach (SHTileModel tile in zone.Tiles) {
                    if (!tile.IsEmpty()) continue;

                    
                    emptyTiles.Add(tile);
                }
            }

            if (emptyTiles.Count == 0) return null;

            return emptyTiles[Combat.Random.Next(emptyTiles.Count)];
        }

        /// <summary>
        /// Commits the reservations made by SelectTerminatorDeployTile: each free, non-delayed
        /// Faction1 unit of the current player with a TileToDeploy is deployed there, and both
        /// sides of the reservation are cleared. It then picks the next phase and finally reports
        /// all deployed units in one spawn event.
        /// </summary>
        private void EndTerminatorsDeploy() {
            ArrayList unitsWithTile = SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction1);
            var deployedUnits = new List<SHUnit>();
            var squadsWithAdditionalWeapon = new List<Squad>();
            foreach (SHUnit unit in unitsWithTile) {
                if (unit.IsFree() == false) continue;

                // Squads in delayed deploy mode are left for later and keep any reservation.
                if (unit.Squad.DelayedDeployMode) continue;

                if (unit.OwnerId != SHTurnController.Instance.GetCurrentPlayer().Id) continue;

                

                if (unit.TileToDeploy == null) {
                    Debugger.LogError("Clicked End deploy but the unit.TileToDeploy is NULL !! " + unit.Dump());
                    continue;
                }

                

                deployedUnits.Add(unit);
                DeployZoneEntity zone = unit.TileToDeploy.GetZone<DeployZoneEntity>();
                UnitDirections direction = zone.GetDirection();
                if (direction == UnitDirections.None) {
                    direction = GameUnit.RandomDirection;
                }

                DeployUnit(unit, unit.TileToDeploy, direction);
                unit.TileToDeploy.UnitToDeploy = null;
                unit.TileToDeploy = null;
                
                // Each squad is collected once, so it gets one extra weapon however many of its
                // units were deployed.
                if (unit.Squad.DeployObjectId != string.Empty && !squadsWithAdditionalWeapon.Contains(unit.Squad)) {
                    squadsWithAdditionalWeapon.Add(unit.Squad);
                }
            }

            foreach (Squad squad in squadsWithAdditionalWeapon) {
                // The extra weapon goes to a random member of squad.Units, not necessarily one
                // deployed in this call.
                SHUnit randomUnit = ExtensionMethods.RandomFromList(Combat.Random, squad.Units);
                SHUnitItem weapon = WeaponKitsLoader.Instance.GetWeaponKit(squad.DeployObjectId).CreateItem();
                randomUnit.Container.Add(weapon);
                
            }

            // After turn 0 this is a mid-game deployment, so play returns directly to GamePhase.
            // At turn 0 in network co-op, if GetGameUnitsDeployed is false for the current
            // faction, the next player's squad gets its own PlaceUnitsPhase and the turn passes.
            // Otherwise a Faction1 player moves on to the Genestealer setup.
            if (SHTurnController.Instance.CurrentTurn > 0) {
                SHModel.Instance.MarinesTurnStarts();
                SHModel.Instance.SetPhase(new GamePhase());
            }
            else if (SHModel.Instance.CurrentGameType == GameType.NetworkCOOP && SHModel.Instance.GetGameUnitsDeployed(Combat.TurnController.GetCurrentPlayer().Faction) == false) {
                Squad nextSquad = GetNextPlayerSquad(Combat.TurnController.GetCurrentPlayer());
                Combat.ActionResolver.RegisterResultEvent(new SquadChangedEvent(nextSquad.Id));

                SHModel.Instance.SetPhase(new PlaceUnitsPhase(nextSquad));
                SHTurnController.Instance.EndTurn();
            }
            else if (Combat.TurnController.GetCurrentPlayer().Faction == UnitFaction.Faction1) {
                TerminatorsDeployFinished(false);
            }

            Combat.ActionResolver.RegisterResultEvent(new TerminatorsSpawnEvent(deployedUnits, false, false));
        }

        /// <summary>
        /// Squads are indexed with the player id plus one, so player 0 gets Squads[1]. Any
        /// exception from the lookup is logged and null is returned.
        /// </summary>
        private Squad GetNextPlayerSquad(Player currentPlayer) {
            Squad squad = null;
            try {
                squad = SHModel.Instance.Squads[currentPlayer.Id + 1];
            }
            catch (Exception e) {
                Debugger.LogError("GetNextPlayerSquad => Could not find next squad: " + (currentPlayer.Id + 1) + " Exception: " + e);
            }

            return squad;
        }

        /// <summary>
        /// With a starting blip count above zero, moves to PlaceBlipsFromStackPhase for that many
        /// blips. In init mode it also sets Faction2 to start at turn 1 and starts its turn instead
        /// of ending the current one. Otherwise the game goes straight to GamePhase with the
        /// mission turn reset to 0.
        /// </summary>
        public static void TerminatorsDeployFinished(bool initMode) {
            if (SHModel.Instance.GenestealerData.BlipsStart > 0) {
                if (!initMode) {
                    SHTurnController.Instance.EndTurn();
                }
                else {
                    SHTurnController.Instance.StartFaction = UnitFaction.Faction2;
                    SHTurnController.Instance.StartTurn = 1;
                    SHModel.Instance.GSTurnStarts();
                }

                SHModel.Instance.SetPhase(new PlaceBlipsFromStackPhase(true, SHModel.Instance.GenestealerData.BlipsStart));
            }
            else {
                SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
                if (currentUnit != null) {
                    // A current unit that is unconscious or dead has its AP removal queued before
                    // the marines' turn starts.
                    if (currentUnit.Unconscious || currentUnit.IsDead()) {
                        SHTurnController.Instance.UnitRemoveAPQueued(currentUnit);
                    }
                }
                
                if (SHModel.Instance.CurrentGameType == GameType.NetworkCOOP) {
                    SHTurnController.Instance.SetPlayerTurn(0);
                }

                SHTurnController.Instance.MissionTurn = 0;
                SHModel.Instance.MarinesTurnStarts();

                SHModel.Instance.SetPhase(new GamePhase());
            }
        }


        /// <summary>
        /// Deploys units whose ids are listed in AutoDeployUnitIDs. Each id maps to the pooled
        /// tiles of every zone that lists it, and the unit is placed on a random free tile from
        /// that pool. Returns true when at least one zone lists no ids.
        /// </summary>
        public static bool PerformStaticDeploy() {
            Dictionary<string, List<SHTileModel>> staticDeployDictionary = new Dictionary<string, List<SHTileModel>>();

            bool existsAutoDeployZone = false;
            foreach (DeployZoneEntity zone in SHModel.Instance.DeployZones) {
                if (zone.AutoDeployUnitIDs.Count == 0) {
                    existsAutoDeployZone = true;
                    continue;
                }

                foreach (string uniqueId in zone.AutoDeployUnitIDs) {
                    if (staticDeployDictionary.ContainsKey(uniqueId) == false) {
                        staticDeployDictionary[uniqueId] = new List<SHTileModel>();
                    }

                    for (int i = 0; i < zone.Tiles.Count; i++) {
                        SHTileModel tile = zone.Tiles[i];
                        // Tiles and ZoneTiles are paired by index, so ZoneTiles must be at least
                        // as long as Tiles. A tile shared by several zones keeps the ZoneTile of
                        // the last zone processed.
                        tile.ZoneTile = zone.ZoneTiles[i];
                        if (staticDeployDictionary[uniqueId].Contains(tile) == false) {
                            staticDeployDictionary[uniqueId].Add(tile);
                        }
                    }
                }
            }

            foreach (string unittUniqueId in staticDeployDictionary.Keys) {
                // An id is first matched as a unique id and then as a UnitSHID enum name.
                // Enum.Parse throws on an unknown name, and the explicit throw sends a
                // still-missing unit to the same catch, so both cases log and skip the id.
                SHUnit unitToDeploy = SHModel.Instance.GetUnitByUniqueId(unittUniqueId);

                try {
                    if (unitToDeploy == null) {
                        unitToDeploy = SHModel.Instance.GetUnitBySHID((UnitSHID) Enum.Parse(typeof(UnitSHID), unittUniqueId));
                    }

                    if (unitToDeploy == null) {
                        throw new Exception();
                    }
                }
                catch {
                    Debugger.LogError("Cannot find unit with id: " + unittUniqueId + "! Make sure you added it to Squads");
                    continue;
                }

                // If no pooled tile is free, the random pick gets an empty list and yields no tile;
                // that unit is logged and skipped like a missing one.
                SHTileModel chosedTile = ExtensionMethods.RandomFromList(Combat.Random, staticDeployDictionary[unittUniqueId]
                    .Where(tile => tile.IsEmpty() && !tile.GetZone<DeployZoneEntity>().IsOneUnitOnlyOccupied()).ToList());
                if (chosedTile == null) {
                    Debugger.LogError("No free tile to deploy unit with id: " + unittUniqueId + "!");
                    continue;
                }

                // Facing comes from the ZoneTile assigned above, with a random direction when it
                // is None.
                UnitDirections direction = chosedTile.ZoneTile.Direction;
                if (direction == UnitDirections.None) {
                    direction = GameUnit.RandomDirection;
                }
                
                // Tiles are filtered again for each unit, so a tile filled by an earlier id is not
                // offered to later ones.
                DeployUnit(unitToDeploy, chosedTile, direction);
            }

            return existsAutoDeployZone;
        }

        /// <summary>
        /// Shared by manual and static deployment: poses the unit, sets facing, adds its starting
        /// weapon kit when StartWithObject is not empty, and then raises the unit-alive event.
        /// </summary>
        private static void DeployUnit(SHUnit unit, SHTileModel tile, UnitDirections direction) {
            tile.PoseUnit(unit);
            unit.Direction = direction;

            if (unit.StartWithObject != string.Empty) {
                SHUnitItem weapon = WeaponKitsLoader.Instance.GetWeaponKit(unit.StartWithObject).CreateItem();
                unit.Container.Add(weapon);
            }

            SHUnit.OnUnitBecomesAliveEvent(unit);
        }
        
        /// <summary>
        /// Works as a toggle. Clicking a tile that already holds a reservation clears it, whichever
        /// unit made it, and reports a removal. Otherwise the tile is reserved for this action's
        /// unit, unless it lies outside a deploy zone or in an occupied one-unit zone.
        /// </summary>
        private void SelectTerminatorDeployTile() {
            SHUnit deployUnit = SHUnit;
            SHTileModel chosenTile = Tile;

            if (chosenTile.UnitToDeploy != null) {
                chosenTile.UnitToDeploy.TileToDeploy = null;
                chosenTile.UnitToDeploy = null;

                Combat.ActionResolver.RegisterResultEvent(new DeployPositionPlacedEvent(chosenTile, false, true));

                return;
            }

            DeployZoneEntity zoneEntity = chosenTile.GetZone<DeployZoneEntity>();

            if (zoneEntity == null) {
                Debugger.LogError("Deploy zone is null for tile: " + chosenTile.Dump());
                return;
            }


            if (zoneEntity.OneUnitOnly && zoneEntity.IsOccupied()) {
                return;
            }


            // Drops this unit's earlier reservation and any other unit's claim on the chosen tile,
            // so each unit reserves at most one tile and each tile at most one unit.
            foreach (SHTileModel tile in SHModel.Instance.Grid.Tiles) {
                if (tile.UnitToDeploy == deployUnit) {
                    tile.UnitToDeploy = null;
                }
            }

            foreach (SHUnit unit in SHModel.Instance.Units) {
                if (unit.TileToDeploy == chosenTile) {
                    unit.TileToDeploy = null;
                }
            }

            chosenTile.UnitToDeploy = deployUnit;
            deployUnit.TileToDeploy = chosenTile;

            if (deployUnit.Squad.HalfTeamDeployMode) {
                TeleportRandomUnit(deployUnit.Squad);
            }

            // The event tells the client whether every unit now has a place, so it can offer the
            // confirm step.
            bool deployFinished = SHModel.Instance.AllTerminatorsDeployed();

            Combat.ActionResolver.RegisterResultEvent(new DeployPositionPlacedEvent(chosenTile, deployFinished, false));
        }

        /// <summary>
        /// Non-confirm clicks only reserve tiles; nothing is placed on the board until the confirm
        /// action runs EndTerminatorsDeploy.
        /// </summary>
        private void InitialPlace() {
            if (confirm) {
                EndTerminatorsDeploy();
            }
            else {
                SelectTerminatorDeployTile();
            }
        }


        /// <summary>
        /// Places one unit revealed from a blip onto the chosen tile, replacing any unit already
        /// there; a confirm action just ends the reveal. When the number of units placed for the
        /// blip reaches the phase capacity (for example the 3rd of 3), the reveal is finished.
        /// </summary>
        private void BlipRevealPlace(BlipRevealPhase phase) {
            if (confirm) {
                SHModel.Instance.SetPhase(new GamePhase());
                Combat.ActionResolver.RegisterResultEvent(new PlaceUnitOkEvent(Combat.TurnController.GetCurrentPlayer(), true));
                return;
            }

            SHUnit unit = SHUnit;
            SHTileModel tile = Tile;

            if (unit == null) return;

            if (tile.IsEmpty() == false) {
                tile.RemoveUnit(tile.Unit);
            }

            try {
                tile.PoseUnit(unit);
                unit.Direction = GameUnit.RandomDirection;

                
                
                // The placed unit is queued for selection before the result event is registered.
                SHTurnController.Instance.SelectUnitQueued(unit);
                var finished = false;
                var genestealerApToController = false;
                
                var placedUnits = SHModel.Instance.GetPlacedUnitsForBlip(phase.Blip);
                if (placedUnits.Count == phase.Capacity) {
                    finished = true;
                    // A finished reveal that placed a non-blip unit stays in the current phase and
                    // sets genestealerApToController in the event; only a blip result switches
                    // straight to GamePhase.
                    if (unit.ClassID != UnitClassID.Blip) {
                        genestealerApToController = true;
                    }

                    if (!genestealerApToController) {
                        SHModel.Instance.SetPhase(new GamePhase());
                    }
                }

                Combat.ActionResolver.RegisterResultEvent(new PlaceUnitOkEvent(unit.OwnerPlayer, unit, finished, genestealerApToController));
            }
            catch (Exception e) {
                Debugger.LW("BlipRevealPlace: " + e);
            }
        }


        public override bool IsService() {
            return serviceMode;
        }

        /// <summary>
        /// Puts one blip into the lurk place for the chosen tile. FirstBlipUnit is used once and
        /// cleared; after that, units are created from class ids drawn from the blip stack.
        /// </summary>
        private void BlipToZonesPlace() {
            PlaceBlipsFromStackPhase phase = SHModel.Instance.Phase as PlaceBlipsFromStackPhase;

            if (phase.BlipsCount <= 0) {
                Debugger.LogError("Called blips to zones placement but phase blips count is: " + phase.BlipsCount);
                return;
            }

            SHUnit unit = null;
            if (SHModel.Instance.FirstBlipUnit != null) {
                unit = SHModel.Instance.FirstBlipUnit;
                SHModel.Instance.FirstBlipUnit = null;
            }
            else {
                int blipClassId = SHModel.Instance.GenestealerData.GetBlipFromStack();
                if (blipClassId == -1) {
                    Debugger.LogError("Blip stack was empty ! Check the code !");
                    return;
                }

                unit = SHModel.Instance.AddBlipUnit(blipClassId);
            }


            // The count is taken before placement, so a count of 2 makes the first call leave 1
            // and the second call reach 0 and finish the phase.
            phase.BlipsCount--;

            SHTileModel tile = Tile;

            // A blip already in a lurk place is moved out of it before joining the new one.
            if (unit.LurkPlace != null) {
                unit.LurkPlace.RemoveUnit(unit);
            }

            LurkPlace place = SHModel.Instance.GenestealerData.GetLurkPlace(tile);
            place.PlaceUnit(unit);

            unit.PlaceTurn = SHTurnController.Instance.CurrentTurn;

            // Only placements outside the starting setup can be forced to lurk, and only when
            // lurking is enabled and marines are near the lurk place.
            if (phase.Start == false) {
                if (place.HasMarinesNear() && SHModel.Instance.GenestealerData.EnabledLurking) {
                    unit.MustLurk = true;
                }
            }

            // Immediate entry passes manual as false, so it never opens EnterFromLurkZonePhase.
            if (placeImmediately && unit.MustLurk == false) {
                EnterFromLurkPlace(unit, false);
            }

            bool finished = false;
            if (phase.BlipsCount == 0) {
                finished = true;
                // The starting setup also sets MissionTurn to the player count and ends the turn
                // before play moves to GamePhase.
                if (phase.Start) {
                    SHTurnController.Instance.MissionTurn = Combat.PlayerManager.Players.Count;
                    SHTurnController.Instance.EndTurn();
                }

                SHModel.Instance.SetPhase(new GamePhase());
            }

            PlaceUnitOkEvent evt = new PlaceUnitOkEvent(unit.OwnerPlayer, unit, finished, false);
            Combat.ActionResolver.RegisterResultEvent(evt);
        }

        /// <summary>
        /// Moves a unit from the lurk place of the chosen tile onto that tile for 1 AP. A unit
        /// forced to lurk gets UnitMustLurkEvent, and an entry the lurk place does not allow is
        /// dropped without any event.
        /// </summary>
        private void EnterFromLurkPlace(SHUnit unit, bool manual) {
            SHTileModel tile = Tile;

            LurkPlace place = SHModel.Instance.GenestealerData.GetLurkPlace(tile);

            if (unit.MustLurk) {
                Combat.ActionResolver.RegisterResultEvent(new UnitMustLurkEvent());
                return;
            }

            if (!place.IsAvailableToEnterFrom(unit)) {
                return;
            }

            SHDoor door = tile.GetLevelObject<SHDoor>();
            // A closed door on the entry tile that is not crashed gets its level-object action
            // performed by the unit before the unit moves.
            if (door != null && door.Opened == false && door.Crashed == false) {
                LevelObjectAction.Perform(unit, door, false, out _);
            }

            unit.RemoveAP(1);
            place.RemoveUnit(unit);
            unit.Direction = GameUnit.RandomDirection;
            tile.PoseUnit(unit);

            Combat.ActionResolver.RegisterResultEvent(new PlaceUnitOkEvent(unit.OwnerPlayer, unit, true, false));
            Combat.ActionResolver.RegisterResultEvent(new PoseUnitEvent(unit, tile));

            // Revealing and overwatch checks run only after the unit is on the tile; blips never
            // trigger overwatch.
            SHModel.Instance.CheckInvoluntaryRevealing();


            if (unit.ClassID != UnitClassID.Blip) {
                unit.CheckOverwatchAttacksOnMe(true, out _);
            }

            // A manual entry by a living, player-controlled non-blip unit opens
            // EnterFromLurkZonePhase. IsDead is checked after overwatch, so a unit killed on entry
            // does not open it.
            if (manual && !unit.IsDead() && unit.Controller == UnitControllerType.Player && unit.ClassID != UnitClassID.Blip) {
                SHModel.Instance.SetPhase(new EnterFromLurkZonePhase(unit));
            }
        }

        /// <summary>
        /// Reached through a confirm action in EnterFromLurkZonePhase, returning play to GamePhase.
        /// </summary>
        private void EndDeployFromLurkZone() {
            SHModel.Instance.SetPhase(new GamePhase());
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }
    }
}
