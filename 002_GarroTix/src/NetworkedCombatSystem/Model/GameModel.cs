/*
 * Holds the state of one combat: regular and object units with a lazily built id index, level
 * objects keyed by id, per-tile data kept only for tiles that differ from the default, the player,
 * turn and action services, and per-player stats messages. Lists and dictionaries marked
 * CustomSerialized are written and read by key through SerializationHelper. The grid, unit index,
 * stats messages and meta container are not serialized. Grid queries delegate to GridModel, and
 * after an action LateAfterAction checks for game over before broadcasting the updated model on
 * the combat message queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Runtime.Serialization;

using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Stats;

namespace GarroTix.NetworkedCombatSystem.Model
{
    [Serializable]
    public class  GameModel : ISerializable
    {
	protected String campaignName = String.Empty;
	protected String levelName = String.Empty;
	
	/// <summary>
	/// Last level object id handed out; GenerateLevelObjectId pre-increments it, so the first id is
	/// 1.
	/// </summary>
	protected int levelObjectId = 0; 
	
	[NonSerialized]
	protected GridModel grid;
	
	[CustomSerialized]
	protected List<GameUnit> units = new List<GameUnit>();
	[CustomSerialized]
	protected List<GameUnit> objectUnits = new List<GameUnit>();
	[CustomSerialized]
	protected Dictionary<int, LevelObject> levelObjects = new Dictionary<int, LevelObject>();
	/// <summary>
	/// Index over both units and objectUnits; because it is not serialized, GetUnit or AddUnit
	/// rebuild it from the lists when they find it empty.
	/// </summary>
	[NonSerialized]
	private Dictionary<int, GameUnit> unitsHash = new Dictionary<int,GameUnit>();
	
	/// <summary>
	/// Sparse: only tiles whose TileData is not default are stored here.
	/// </summary>
	[CustomSerialized]
	protected Dictionary<int, TileData> tilesData = new Dictionary<int,TileData>();
	
	protected CombatState combatState;
	protected CombatTypes combatType;
	
	protected PlayerManager playerManager;
	
	protected TurnController turnController;
	
	protected ActionResolver actionResolver;
	
	// stats messages are stored for each player
	[NonSerialized]
	protected Dictionary< int, List<StatsMessage> > statsMessages = new Dictionary< int,List<StatsMessage> >();
	
	[NonSerialized]
	protected MetaObjectsContainer meta;
	
	#region serialization
	/// <summary>
	/// SerializationHelper.Deserialize fills the plain fields, and then the custom lists and
	/// dictionaries are read by the same keys GetObjectData writes, so renaming a key on one side
	/// breaks loading.
	/// </summary>
	protected GameModel(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Deserialize(this, info, context);

	    units = SerializationHelper.DeserializeList<GameUnit>(info, "units");
	    objectUnits = SerializationHelper.DeserializeList<GameUnit>(info, "objectUnits");
	    levelObjects = SerializationHelper.DeserializeDictionary<int,LevelObject>(info, "levelObjects");
	    tilesData = SerializationHelper.DeserializeDictionary<int,TileData>(info, "tilesData");
	}

	public GameModel()
	{
	}
	
	public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Serialize(this, info, context);

	    SerializationHelper.SerializeList<GameUnit>(info, "units", units);
	    SerializationHelper.SerializeList<GameUnit>(info, "objectUnits", objectUnits);
	    SerializationHelper.SerializeDictionary<int,LevelObject>(info, "levelObjects", levelObjects);
	    SerializationHelper.SerializeDictionary<int,TileData>(info, "tilesData", tilesData);
	}
	#endregion

	public Dictionary<int, GameUnit> UnitsHash
	{
	    get {
		return unitsHash;
	    }
	}

	/// <summary>
	/// A tile without stored data gets a fresh default TileData that is not added to tilesData;
	/// changes to it persist only after UpdateTileData is called with that tile.
	/// </summary>
	public TileData GetTileData(TileModel tileModel)
	{
	    TileData res;

	    if (tilesData.TryGetValue(tileModel.Id, out res))
	    {
		return res;
	    }
	    else
	    {
		return NewTileData(tileModel.Id);
	    }
	}

	/// <summary>
	/// Rejects null data, or data whose id differs from the tile's. The entry is removed first and
	/// stored again only when it is not default, so resetting a tile drops it from the dictionary.
	/// </summary>
	public void UpdateTileData(TileModel tileModel)
	{
	    TileData td = tileModel.TileData;
	    if (td == null)
	    {
		Debug.LogError("Tile data is null for tile: " + tileModel.Id);
		return;
	    }

	    if (td.Id != tileModel.Id)
	    {
		Debug.LogError("Tile data id " + td.Id + " is not matching tile id " + tileModel.Id);
		return;
	    }
	
	    tilesData.Remove(td.Id);
	    if (!td.IsDefault())
	    {
		tilesData[td.Id] = td;
	    }
	}

	protected virtual TileData NewTileData(int tileId)
	{
	    return new TileData(tileId);
	}

	#region stats_message
	/// <summary>
	/// Creates the player's list on first use and stores it under pl.Id; later messages append to
	/// the same list.
	/// </summary>
	public void AddStatMessage(Player pl, StatsMessage message)
	{
	    List<StatsMessage> messages;
	    if (!statsMessages.TryGetValue(pl.Id, out messages))
	    {
		messages = new List<StatsMessage>();
		
	    }

	    messages.Add(message);
	    statsMessages[pl.Id] = messages;	    
	}

	public void ClearStatMessages()
	{
	    statsMessages.Clear();
	}

	// get stat messagess for given player
	public List<StatsMessage> GetStatMessages(Player pl)
	{
	    // A player with no messages gets a new empty list that is not stored, so adding to the
	    // result does not reach the model.
	    List<StatsMessage> messages;
	    if (!statsMessages.TryGetValue(pl.Id, out messages))
	    {
		messages = new List<StatsMessage>();
		
	    }
	    return messages;
	}
	#endregion

	public MetaObjectsContainer Meta
	{
	    get { return meta; }
	}

	public CombatState State
	{
	    get { return combatState; }
	    set { combatState = value; }
	}

	public CombatTypes CombatType
	{
	    get { return combatType; }
	}

	public static GameModel Instance
	{
	    get {
		return Combat.Model;
	    }
	}

	public GridModel Grid
	{
	    get { return grid; }
	    set { grid = value; }
	}

	public List<GameUnit> Units
	{
	    get {
		return units;
	    }
	    set {
		units = value;
	    }
	}

	public List<GameUnit> ObjectUnits
	{
	    get {
		return objectUnits;
	    }
	}

	public Dictionary<int, LevelObject> LevelObjects
	{
	    get {
		return levelObjects;
	    }
	}

	public String CampaignName
	{
	    get{ return campaignName; }
	    set{ campaignName = value; }
	}

	public String LevelName
	{
	    get{ return levelName; }
	    set{ levelName = value; }
	}

	public PlayerManager PlayerManagerInstance
	{
	    get {
		return playerManager;
	    }
	}

	public ActionResolver ActionResolverInstance
	{
	    get {
		return actionResolver;
	    }
	}

	public TurnController TurnControllerInstance
	{
	    get {
		return turnController;
	    }
	}

	public bool IsLayerActive(String layer)
	{
	    return true;
	}

	/// <summary>
	/// Rebuilds the id index. objectUnits are added after units, so an id present in both lists
	/// maps to the object unit.
	/// </summary>
	private void PrecacheUnits()
	{
	    unitsHash.Clear();
	    foreach (GameUnit unit in units)
	    {
		unitsHash[unit.Id] = unit;
	    }

	    foreach (GameUnit unit in objectUnits)
	    {
		unitsHash[unit.Id] = unit;
	    }
	}

	/// <summary>
	/// Includes dead units and object units owned by the player.
	/// </summary>
	public ArrayList GetUnitsByPlayer(Player pl)
	{
	    ArrayList res = new ArrayList();
	    foreach (GameUnit unit in units)
	    {
		if (unit.OwnerId == pl.Id)
		{
		    res.Add(unit);
		}
	    }

	    foreach (GameUnit unit in objectUnits)
	    {
		if (unit.OwnerId == pl.Id)
		{
		    res.Add(unit);
		}
	    }

	    return res;
	}

	public ArrayList GetAliveUnitsByPlayer(Player pl)
	{
	    return GetAliveUnitsByPlayer(pl, null);
	}

	/// <summary>
	/// Looks only at units, not objectUnits. A null controller matches any controller; otherwise
	/// the unit's Controller must equal it.
	/// </summary>
	public ArrayList GetAliveUnitsByPlayer(Player pl, UnitControllerType? controller)
	{
	    ArrayList res = new ArrayList();
	    foreach (GameUnit unit in units)
	    {
		if (!unit.IsDead() && unit.OwnerId == pl.Id)
		{
		    if (controller != null && unit.Controller != controller)
		    {
			continue;
		    }
		    res.Add(unit);
		}
	    }
	    return res;
	}

	/// <summary>
	/// Units whose Controller is None are skipped along with dead ones, and object units are not
	/// consulted.
	/// </summary>
	public ArrayList GetAliveUnitsForFaction(UnitFaction faction)
	{
	    ArrayList res = new ArrayList();
	    foreach (GameUnit unit in units)
	    {
		if (unit.Controller == UnitControllerType.None)
		{
		    continue;
		}

		if (!unit.IsDead() && unit.Faction == faction)
		{
		    res.Add(unit);
		}
	    }
	    return res;
	}

	public ArrayList GetAliveUnits()
	{
	    ArrayList res = new ArrayList();
	    foreach (GameUnit unit in units)
	    {
		if (unit.Controller == UnitControllerType.None)
		{
		    continue;
		}
		    
		if (!unit.IsDead())
		{
		    res.Add(unit);
		}
	    }
	    return res;
	}


	/// <summary>
	/// The index is rebuilt only when it is empty and units is non-empty; an id not found yields
	/// null.
	/// </summary>
	public GameUnit GetUnit(int id)
	{
	    // lazy precache of units hash
	    if (unitsHash.Count == 0 && units.Count > 0)
	    {
		PrecacheUnits();
	    }
	    GameUnit unit;
	    if (!unitsHash.TryGetValue(id, out unit))
		    return null;
	    
	    return unit;
	}

	public GameUnit FindUnit(String name)
	{
	    foreach (GameUnit unit in units)
	    {
		if (unit.Name == name)
		{
		    return unit;
		}
	    }
	    return null;
	}

	public ArrayList FindUnits(String name)
	{
	    ArrayList res = new ArrayList();
	    foreach (GameUnit unit in units)
	    {
		if (unit.Name == name)
		{
		    res.Add(unit);
		}
	    }
	    return res;
	}

	/// <summary>
	/// Expects Players to hold at least two entries and compares by reference. Passing the first
	/// player returns the second, and any other player, including one not in the list, returns the
	/// first.
	/// </summary>
	public Player GetOppositePlayer(Player pl)
	{
	    Player pl1 = Combat.PlayerManager.Players[0];
	    Player pl2 = Combat.PlayerManager.Players[1];
	    if (pl1 == pl)
	    {
		return pl2;
	    }
	    return pl1;
	}

	/// <summary>
	/// Maps a tile to its row-major id in a grid of m rows and n columns: with n = 8, a tile at row
	/// 3, column 5 becomes 8*3+5 = 29. An old id of -1 stays -1 and counts as success, while a tile
	/// outside the new bounds returns false with newId -1.
	/// </summary>
	bool UpdateTileId(int m, int n, int oldId, out int newId)
	{
	    newId = -1;
	    if (oldId == -1)
	    {
		return true;
	    }
	    TileModel oldTile = Grid.GetTile(oldId);
	    // new coordinates are not out of new bounds
	    if (oldTile.IPos < m && oldTile.JPos < n)
	    {
		newId = n * oldTile.IPos + oldTile.JPos;
		return true;
	    }
	    // tile out of bounds! - new grid is smaller than previous
	    return false;
	}

	/// <summary>
	/// Its rebuild condition also counts object units, so existing object units are indexed before
	/// the duplicate check. A repeated id is logged and ignored. Otherwise the unit goes to
	/// ObjectUnits or Units by its ObjectUnit flag and is indexed, and only then does Init run.
	/// </summary>
	public void AddUnit(GameUnit unit)
	{
	    if (unitsHash.Count == 0 && (units.Count > 0 || objectUnits.Count > 0))
	    {
		PrecacheUnits();
	    }
	    if (unitsHash.ContainsKey(unit.Id))
	    {
		Debug.LogError("Model already has unit with this id: " + unit.Id);
		return;
	    }

	    if (unit.ObjectUnit)
	    {
		ObjectUnits.Add(unit);
	    }
	    else
	    {
		Units.Add(unit);
	    }
	    unitsHash[unit.Id] = unit;
	    unit.Init();
	}

	// returns ArrayList
	public ArrayList FindEnemiesInRange(GameUnit unit, int range)
	{
	    // Collects units standing on the tiles GridModel reports within range of the unit's tile;
	    // empty tiles are skipped before tile.Unit is read.
	    TileModel[] tiles = Grid.FindTilesInRange(unit.SafeTile, range);
	    ArrayList res = new ArrayList();
	    foreach (TileModel tile in tiles)
	    {
		if (!tile.IsEmpty() && tile.Unit.IsEnemy(unit))
		{
		    res.Add(tile.Unit);
		}
	    }
	    return res;
	}

	// returns ArrayList
	public ArrayList FindFriendsInRange(GameUnit unit, int range)
	{
	    TileModel[] tiles = Grid.FindTilesInRange(unit.SafeTile, range);
	    ArrayList res = new ArrayList();
	    foreach (TileModel tile in tiles)
	    {
		if (!tile.IsEmpty() && !tile.Unit.IsEnemy(unit))
		{
		    res.Add(tile.Unit);
		}
	    }
	    return res;
	}

	/// <summary>
	/// Examines only the adjacent tile in dir, and an off-grid neighbour yields null.
	/// </summary>
	public GameUnit FindEnemyInDirection(GameUnit unit, UnitDirections dir)
	{
	    TileModel tile = unit.SafeTile;
	    int i = tile.IPos;
	    int j = tile.JPos;

	    StepInDirection(dir, ref i, ref j);

	    TileModel neighbourTile = GetTile(i, j);
	    if (neighbourTile == null)
	    {
		return null;
	    }

	    if (!neighbourTile.IsEmpty() && neighbourTile.Unit.IsEnemy(unit))
	    {
		return neighbourTile.Unit;
	    }
	    return null;
	}

	void StepInDirection(UnitDirections dir, ref int i, ref int j)
	{
	    StepInDirection(GameUnit.DirToDir8(dir), ref i, ref j);
	}

	/// <summary>
	/// i is the row and j the column: North decreases i, East increases j, and diagonals change
	/// both, so NE from (4,4) gives (3,5). Any other value leaves i and j unchanged.
	/// </summary>
	void StepInDirection(UnitDirections8 dir, ref int i, ref int j)
	{
	    switch (dir)
	    {
	    case UnitDirections8.West:
		j -= 1;
		break;

	    case UnitDirections8.East:
		j += 1;
		break;

	    case UnitDirections8.North:
		i -= 1;
		break;

	    case UnitDirections8.South:
		i += 1;
		break;

	    case UnitDirections8.SE:
		i += 1;
		j += 1;
		break;

	    case UnitDirections8.NE:
		i -= 1;
		j += 1;
		break;

	    case UnitDirections8.NW:
		i -= 1;
		j -= 1;
		break;

	    case UnitDirections8.SW:
		i += 1;
		j -= 1;
		break;
	    }
	}

	public TileModel GetTileInDirection(GameUnit unit, UnitDirections dir)
	{
	    return GetTileInDirection(unit, dir, 1);
	}

	public TileModel GetTileInDirection(GameUnit unit, UnitDirections8 dir)
	{
	    return GetTileInDirection(unit, dir, 1);
	}

	public TileModel GetTileInDirection(GameUnit unit, UnitDirections dir, int range)
	{
	    return GetTileInDirection(unit, GameUnit.DirToDir8(dir), range);
	}

	/// <summary>
	/// Walks up to range steps and returns the last tile reached, stopping early at the grid edge:
	/// range 3 heading East from column 6 on an 8-column grid ends at column 7. None returns the
	/// unit's own tile, while a walk that made no step returns null.
	/// </summary>
	public TileModel GetTileInDirection(GameUnit unit, UnitDirections8 dir, int range)
	{
	    TileModel tile = unit.SafeTile;

	    if (dir == UnitDirections8.None)
	    {
		return tile;
	    }

	    int i = tile.IPos;
	    int j = tile.JPos;
	    int k = 0;

	    TileModel last = GetTile(i, j);

	    while (k < range)
	    {
		StepInDirection(dir, ref i, ref j);

		TileModel neighbourTile = GetTile(i, j);

		if (neighbourTile == null)
		{
		    break;
		}

		last = neighbourTile;
		k++;
	    }

	    if (last != tile)
	    {
		return last;
	    }
	    return null;
	}

	// lvl objects
	public void AddLevelObject(LevelObject obj)
	{
	    levelObjects[obj.Id] = obj;
	}

	/// <summary>
	/// The pre-increment returns the new value, so ids run 1, 2, 3 and never repeat within one
	/// model.
	/// </summary>
	public int GenerateLevelObjectId()
	{
	    return levelObjectId += 1;
	}

	public LevelObject GetLevelObject(int id)
	{
	    LevelObject res = null;
	    bool found = levelObjects.TryGetValue(id, out res);
	    if (!found)
	    {
		return null;
	    }
	    return res;
	}

	/// <summary>
	/// A free or dead unit gets an empty list; otherwise each level object is filtered by Active,
	/// by being placed, and by CanBeUsed with the given direction.
	/// </summary>
	public virtual List<LevelObject> GetUsableLevelObjects(GameUnit unit, UnitDirections dir)
	{
	    List<LevelObject> res = new List<LevelObject>();

	    if (unit.IsFree() || unit.IsDead())
	    {
		return res;
	    }

	    foreach (LevelObject obj in levelObjects.Values)
	    {
		if (obj.Active && !obj.IsFree() && obj.CanBeUsed(unit, dir))
		{
		    res.Add(obj);
		}
	    }
	    return res;
	}

	public virtual List<LevelObject> GetUsableLevelObjects(GameUnit unit)
	{
	    return GetUsableLevelObjects(unit, unit.Direction);
	}

	/// <summary>
	/// Goes through GetTileData, so a tile with no stored entry reports no objects.
	/// </summary>
	public bool TileHasLevelObject(TileModel tile)
	{
	    TileData tileData = GetTileData(tile);

	    if (tileData.LevelObjects.Count > 0)
	    {
		return true;
	    }
	    return false;
	}

	// end lvl objects

	public TileModel GetTile(int i, int j)
	{
	    return Grid.GetTile(i, j);
	}

	public TileModel GetTile(int id)
	{
	    return Grid.GetTile(id);
	}

	public ArrayList GetTilesInRange(TileModel tile, int range)
	{
	    return new ArrayList(Grid.FindTilesInRange(tile, range));
	}

	/// <summary>
	/// Scans every tile in the grid and keeps those whose GetRealDistance is at most range,
	/// inclusive, so the cost grows with grid size rather than with range.
	/// </summary>
	public ArrayList GetTilesInRealRange(TileModel tile, double range)
	{
	    ArrayList res = new ArrayList();
	    foreach (TileModel elem in Grid.Tiles)
	    {
		if (elem.GetRealDistance(tile) <= range)
		{
		    res.Add(elem);
		}
	    }
	    return res;
	}

	/// <summary>
	/// The same full scan, using GetBoxDistance.
	/// </summary>
	public ArrayList GetTilesInBoxRange(TileModel tile, int range)
	{
	    ArrayList res = new ArrayList();
	    foreach (TileModel elem in Grid.Tiles)
	    {
		if (elem.GetBoxDistance(tile) <= range)
		{
		    res.Add(elem);
		}
	    }
	    return res;
	}

	// free mode is required for frontend...
	public bool FreeSelectionMode
	{
	    get { return false; }
	}

	/// <summary>
	/// CheckGameOver runs before SendUpdate, so the broadcast follows the game-over check.
	/// </summary>
	public void LateAfterAction()
	{
	    CheckGameOver();

	    SendUpdate();
	}

	public void SendUpdate()
	{
	    // Posts a ModelUpdated message on the CombatMessages queue, with this model as both sender
	    // and payload.
	    MessageBroker.Instance.SendMessage(SystemQueues.CombatMessages, this, CombatMessages.ModelUpdated, this);
	}

	#region virtual methods

	public virtual void BeforeAction()
	{
	}

	public virtual void AfterAction()
	{
	}

	protected virtual void CheckGameOver()
	{
	    TurnControllerInstance.CheckGameOverByPlayersDeadState();
	}

	public virtual void OnNextPlayerTurn(Player oldPlayer, Player newPlayer, bool forced)
	{
	}

	public virtual void OnLevelObjectUsed(GameUnit unit, LevelObject obj)
	{
	}
	#endregion
    }
}
