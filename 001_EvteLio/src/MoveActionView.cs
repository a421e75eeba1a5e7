/*
 * Shows where the current unit can move and attack, and turns clicks made during movement into
 * game actions. SelectAction asks PathHelper for the reachable tiles and keeps the resulting path
 * nodes in moveNodes, keyed by tile id. It also fills usableTiles and the battle tiles, and hands
 * them to ViewManager for highlighting. PerformAction then routes each click by what was hit: a
 * lurk object, a door, a battle tile, a teammate or an empty tile. GetTileNode, GetTileCost and
 * the confirmation handlers read the state from the last selection, so SelectAction must run for
 * the current unit first.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using EvteLio.SpaceHulk.GUI;
using GarroTix.Core;
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;



public class MoveActionView : ActionView
{
    /// <summary>
    /// Overwritten by every constructor call, so Instance returns the most recently built view, or
    /// null before any is built.
    /// </summary>
    static MoveActionView instance = null;
    /// <summary>
    /// Replaced on each search through the out parameter of SearchForTiles, so it only describes
    /// the unit selected last.
    /// </summary>
    Dictionary<int, GamePathNode> moveNodes = new Dictionary<int, GamePathNode>();

    /// <summary>
    /// Target tiles written through the out parameter of ActivateItemActionView.AddBattleTiles.
    /// PerformAction and ConfirmationTileChanged check this field first, so a tile listed here is
    /// treated as an attack before any move.
    /// </summary>
    ArrayList battleTiles = new ArrayList();

    public MoveActionView()
    {
        instance = this;
    }

    public static MoveActionView Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Only the AP is checked; whether the unit is free or can reach any tile is not checked here.
    /// </summary>
    public override bool IsAvaliable(params object[] args)
    {
        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        // With no current unit, or one that is not an SHUnit, the action is not available.
        return unit != null && unit.AP > 0;
    }

    public override bool BeforeSelectAction(ActionView previousActionView, params object[] args)
    {
        return false;
    }

    public override void SelectAction(params object[] args)
    {
        // usable tiles
        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        // The unit may be null here; SelectTilesToMove still clears the old usable and battle
        // tiles before it returns.
        SelectTilesToMove(unit);
    }

    /// <summary>
    /// Logs an error and returns null for any tile the last search did not reach, including every
    /// tile before the first selection.
    /// </summary>
    public GamePathNode GetTileNode(SHTileModel tile)
    {
        GamePathNode node;
        if (moveNodes.TryGetValue(tile.Id, out node))
        {
            return node;
        }

        Debug.LogError("Cannot find path node for tile: " + tile.Dump() + ". Check the MoveActionView is selected.");
        return null;
    }

    /// <summary>
    /// A result of -1 means unreachable; that value is passed on as the cost to ShowTileInfo for an
    /// empty tile that has no node.
    /// </summary>
    public int GetTileCost(SHTileModel tile)
    {
        GamePathNode node = GetTileNode(tile);
        if (node != null)
        {
            return node.AP;
        }
        return -1;
    }

    void AddMoveTiles(SHUnit unit, List<SHTileModel> resTiles)
    {
        // Units other than blips search with an empty lurk-origin dictionary; a blip passes the
        // tiles that marines currently see.
        Dictionary<int, SHTileModel> lurkOriginTiles = new Dictionary<int, SHTileModel>();

        if (unit.ClassID == UnitClassID.Blip)
        {
            lurkOriginTiles = ActionHelper.Instance.GetMarinesLosTiles(unit);
        }

        // The search starts from the unit's tile with its AP, facing and free-turn flag. Every
        // node found becomes both a usable tile and a move tile.
        PathHelper.Instance.SearchForTiles(unit.SafeTile, unit, unit.AP, unit.Direction, unit.HasFreeTurn, lurkOriginTiles, out moveNodes);
        foreach (GamePathNode node in moveNodes.Values)
        {
            SHTileModel tile = node.Tile;
            usableTiles.Add(tile);
            resTiles.Add(tile);
        }
    }

    IEnumerator NextTurnAction()
    {
        // The coroutine id is registered before the first yield, so the start is recorded before
        // the one-step delay.
        int cid = CoroutineAnalyzer.RegisterCoroutineStart("MoveActionView::NextTurnAction()");
        yield return 1;  // to call PerformAction() from the push controller's thread
        ActionManager.Instance.PerformAction(new NextTurnAction());
    }

    void SelectTilesToMove(SHUnit unit)
    {
        // Clearing comes before the null check, so a null unit still leaves no stale highlights.
        // The local battleTiles declared below hides the field, which is reached as
        // this.battleTiles.
        usableTiles.Clear();
        this.battleTiles.Clear();
        List<SHTileModel> moveTiles = new List<SHTileModel>();
        List<SHTileModel> battleTiles = new List<SHTileModel>();
        List<SHTileModel> teammatesTiles = new List<SHTileModel>();

        if (unit == null)
            return;

        // A free unit gets no own tile, moves or attacks, but still gets its teammates' tiles
        // below.
        if (!unit.IsFree())
        {
            usableTiles.Add(unit.SafeTile);
            AddMoveTiles(unit, moveTiles);

            // show attack tiles for space marines
            if (unit.Faction == UnitFaction.Faction1)
            {
                SHWeapon weapon = unit.GetWeapon(0);
                if (weapon != null)
                {
                    // Marine battle tiles are added only when the first weapon exists and cannot
                    // attack free tiles.
                    if (!weapon.CanAttackFreeTiles())
                    {
                        ActivateItemActionView.AddBattleTiles(unit, weapon, usableTiles, battleTiles, false, out this.battleTiles);
                    }
                }
            }

            // show attack tiles for genestealers
            else if (unit.Faction == UnitFaction.Faction2 && unit.ClassID != UnitClassID.Blip)
            {
                // Genestealers other than blips always get battle tiles from their first weapon,
                // with no null check on it.
                ActivateItemActionView.AddBattleTiles(unit, unit.GetWeapon(0), usableTiles, battleTiles, false, out this.battleTiles);
            }
        }

        // redraw tiles for teammates
        SelectUnitActionView.AddTeammatesTiles(unit, teammatesTiles, usableTiles);

        // ViewManager is called only for lists that are not empty, so an empty category leaves its
        // earlier highlight as it is.
        if (moveTiles.Count > 0)
            ViewManager.Instance.SelectUsualMoveTiles(unit, moveTiles, battleTiles);
        if (teammatesTiles.Count > 0)
            ViewManager.Instance.SelectTeammatesTiles(unit, teammatesTiles);
        if (battleTiles.Count > 0)
            ViewManager.Instance.SelectBattleTiles(unit, battleTiles);
    }

    public override void PerformAction(Hashtable actionData)
    {
        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        GameObject sceneObject = actionData.Read<GameObject>("obj");
        if (sceneObject != null)
        {
            if (sceneObject.name.StartsWith("lurk_"))
            {
                if (SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction2 &&
                    SHModel.Instance.IsPhase<GamePhase>())
                {
                    // The zone id is the part after the first underscore, for example "lurk_3"
                    // gives 3. It is used only for a Faction2 player during GamePhase.
                    int zoneId = DataHelper.ParseInt(sceneObject.name.Split('_')[1]);
                    EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance.SelectLurkZone(zoneId);
                }
            }
            else
            {
                // clicking on objects in scene at time of moving can do only one thing - open/close door
                DoorComp doorInstance = sceneObject.transform.parent.GetComponent<DoorComp>();
                // The door model is found by the client ID held on the DoorComp of the clicked
                // object's parent.
                SHDoor door = SHModel.Instance.GetDoorByClientId(doorInstance.ID);
                ActionManager.Instance.PerformAction(new LevelObjectAction(unit, door));
            }
        }
        else
        {
            // actually, either a move or battle action
            SHTileModel tile = actionData["tile"] as SHTileModel;

            // The battle check comes first, so an enemy tile that is a target becomes an attack
            // with the first weapon.
            if (battleTiles.Contains(tile))
            {
                // battle
                SHUnitItem weapon = unit.GetWeapon(0);
                ActionManager.Instance.PerformAction(new Game.Model.Actions.ActivateItemAction(unit, tile, weapon));
            }
            else
            {
                // A teammate's tile selects that unit.
                if (!tile.IsEmpty() && tile.Unit != unit && !tile.Unit.IsEnemy(unit))
                {
                    ActionManager.Instance.FindActionView(typeof(SelectUnitActionView)).PerformAction(actionData);
                }
                else if (unit.AP <= 0)
                {
                    // With no AP left the click is refused and the confirmation is cleared,
                    // instead of trying a move.
                    ViewManager.Instance.DeselectConfirmation();
                    ActionManager.Instance.RefuseAction();
                }
                else
                {
                    // TurnType.None means the unit makes no extra turn after it moves.
                    PerformMovement(unit, tile, TurnType.None);
                }
            }
        }
    }

    public override bool CanUseSceneObject(GameObject sceneObject)
    {
        // Only lurk objects qualify, only for a Faction2 player, and not while the current unit is
        // ActiveForTurn. The lurk place must also hold at least one unit.
        if (!sceneObject.name.StartsWith("lurk_"))
        {
            return false;
        }

        if (TurnController.GetCurrentPlayer().Faction != UnitFaction.Faction2)
        {
            return false;
        }

        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        if (unit != null)
        {
            if (unit.ActiveForTurn)
            {
                return false;
            }
        }

        int zoneId = DataHelper.ParseInt(sceneObject.name.Split('_')[1]);
        LurkPlace lurk = SHModel.Instance.GenestealerData.GetLurkPlace(zoneId);
        return lurk != null && lurk.Units.Count > 0;
    }

    /// <summary>
    /// With the current unit's own tile confirmed (the move selector), a click on a neighbouring
    /// tile turns the unit to face it; false when the clicks are no such turn.
    /// </summary>
    public bool TurnInPlace(SHTileModel confirmed, SHTileModel tile)
    {
        SHUnit unit = TurnController.GetCurrentUnit() as SHUnit;
        if (unit == null || confirmed != unit.SafeTile)
            return false;

        UnitDirections facing = UnitDirections.None;
        // The loop relies on the enum order from West up to just before None. If the tile is not a
        // neighbour, facing stays None; if several directions match, the last one wins.
        for (UnitDirections dir = UnitDirections.West; dir < UnitDirections.None; dir++)
            if (unit.SafeTile.GetTileInDirection(dir) == tile)
                facing = dir;
        TurnType turn = TurnUnitAction.GetTurnType(unit.Direction, facing);
        // A TurnType of None from GetTurnType returns false with no action performed.
        if (turn == TurnType.None)
            return false;

        ActionManager.Instance.PerformAction(new TurnUnitAction(unit, turn));
        return true;
    }

    public void PerformMovement(SHUnit unit, SHTileModel tile, TurnType turnAfter)
    {
        // A move to an occupied tile is dropped silently.
        if (!tile.IsEmpty())
            return;

        ActionManager.Instance.PerformAction(new Game.Model.Actions.SHMoveAction(unit, tile, turnAfter));
    }

    public override void ConfirmationTileSet(SHTileModel tile)
    {
        // Setting the tile skips the selection sound; a change of tile plays it.
        ConfirmationTileChanged(tile, false);
    }

    public override void ConfirmationTileChanged(SHTileModel tile)
    {
        ConfirmationTileChanged(tile, true);
    }

    void ConfirmationTileChanged(SHTileModel tile, bool update)
    {
        // The sound plays before the null-unit check, so it plays even when there is no current
        // unit.
        if (update)
            AudioHandler.Instance.PlayAudio(GUIAudio.Instance.MovementSelect, GameManager.Instance.Grid.GetTile(tile.Id).GetObjectPosition());

        SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
        if (currentUnit == null)
            return;

        // The checks run in order: battle target, then empty tile (a move), then occupied tile.
        if (battleTiles.Contains(tile))
        {
            ViewManager.Instance.SelectConfirmationTile(tile, ViewManager.Instance.fireTileSelectorMat);
            ViewManager.Instance.ShowTileInfo(currentUnit, tile, currentUnit.GetWeapon(0), TileInfoView.TileInfoMode.Enemy, 0);
        }
        else if (tile.IsEmpty())
        {
            // move to
            ViewManager.Instance.SelectConfirmationTile(tile, ViewManager.Instance.moveTileSelectorMat);
            ViewManager.Instance.ShowTileInfo(currentUnit, tile, null, TileInfoView.TileInfoMode.Move, GetTileCost(tile));
        }
        else if (!tile.IsEmpty())
        {
            SHUnit targetUnit = tile.Unit;
            // On the unit's own tile the move selector is shown and the tile info is hidden.
            if (targetUnit == currentUnit)
            {
                ViewManager.Instance.SelectConfirmationTile(tile, ViewManager.Instance.moveTileSelectorMat);
                ViewManager.Instance.HideTileInfo();
            }

            // highlight teammate
            if (!currentUnit.ActiveForTurn && targetUnit != currentUnit && !targetUnit.IsEnemy(currentUnit))
            {
                ViewManager.Instance.SelectHighlightUnit(targetUnit);
            }
        }
    }

    public override bool HandleSceneClicks()
    {
        return true;
    }
}
