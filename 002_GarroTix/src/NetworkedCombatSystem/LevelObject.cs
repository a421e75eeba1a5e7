/*
 * Represents an object placed on the level grid, tracked by a sequential id drawn from the game
 * model and by the id of the tile it occupies. Its tile is resolved through Combat.Model on
 * demand. Pose and Remove hand the object to a TileModel, and CanBeUsed decides whether a given
 * unit may interact with it. Serialization goes through SerializationHelper, and the container
 * reference is left out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Model;


namespace GarroTix.NetworkedCombatSystem
{
    [Serializable]
    public class LevelObject : ISerializable
    {
	#region Members
	protected int id = -1; // seq
	
	protected int tileId = -1;
	[NonSerialized]
	protected ObjectContainer container;
	
	protected bool active = true;

	protected string name = String.Empty;

	protected string clientID = String.Empty;

	protected bool blockMovement;
	protected bool blockLOS;
	protected int priority;
	#endregion

	#region Serialization
	protected LevelObject(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Deserialize(this, info, context);
	}

	/// <summary>
	/// Draws the next id from GameModel.Instance, so a model must exist before any object is built;
	/// the deserialization constructor skips this and keeps the stored id.
	/// </summary>
	public LevelObject()
	{
	    id = GameModel.Instance.GenerateLevelObjectId();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Serialize(this, info, context);
	}
	#endregion
	
	#region Properties
	public int Id
	{
	    get { return id; }
	}

	public string ClientID
	{
	    get { return clientID; }
	    set { clientID = value; }
	}

	public bool BlockMovement
	{
	    get { return blockMovement; }
	    set { blockMovement = value; }
	}

	public bool BlockLOS
	{
	    get { return blockLOS; }
	    set { blockLOS = value; }
	}

	public virtual bool IsDoor
	{
	    get { return false; }
	}

	public int Priority
	{
	    get { return priority; }
	    set { priority = value; }
	}

	public bool Active
	{
	    get { return active; }
	    set { active = value; }
	}

	public TileModel Tile
	{
	    get {
		GameModel m = Combat.Model;
		return m.GetTile(tileId);
	    }
	}

	public int TileId
	{
	    get { return tileId; }
	    set { tileId = value; }
	}

	protected UnitDirections direction = UnitDirections.None;
	public UnitDirections Direction
	{
	    get { return direction; }
	    set { direction = value; }
	}
	#endregion

	#region Methods
	public virtual bool Use(GameUnit unit)
	{
	    return false;
	}
	    
	// pose regardless of the tile's distance
	public void Pose(TileModel tile)
	{
	    tile.AddLevelObject(this);
	}

	public void Remove(TileModel tile)
	{
	    tile.RemoveLevelObject(this);
	}

	/// <summary>
	/// Checks run in order. An inactive or unplaced object, or a dead or unplaced unit, is refused
	/// first. A unit standing on the object's own tile may use it only when the object does not
	/// block movement. Otherwise the unit's tile must report the object's tile as accessible.
	/// </summary>
	public virtual bool CanBeUsed(GameUnit unit, UnitDirections dir)
	{
	    if (!active)
	    {
		return false;
	    }

	    if (IsFree())
	    {
		// should not be used
		return false;
	    }

	    if (unit.IsDead() || unit.IsFree())
	    {
		return false;
	    }

	    if (unit.SafeTileId == tileId)
	    {
		// unit is directly on the object (doesnt use adjacency)
		return !BlockMovement;
	    }

	    if (unit.SafeTile.IsAccessible(Tile, 0))
	    {
		// unit can reach him 
		return true;
	    }
	    return false;
	}

	public bool CanBeUsed(GameUnit unit)
	{
	    return CanBeUsed(unit, unit.Direction);
	}

	/// <summary>
	/// Free means not placed on any tile, with tileId -1 as the unplaced marker.
	/// </summary>
	public bool IsFree()
	{
	    return tileId == -1;
	}
	#endregion

	public class PriorityComparer : IComparer
	{
	    /// <summary>
	    /// Sorts by ascending Priority. Both arguments must be LevelObjects, because anything else
	    /// becomes null through the as cast and the property access then throws.
	    /// </summary>
	    public int Compare(object x, object y)
	    {
		LevelObject o1 = x as LevelObject;
		LevelObject o2 = y as LevelObject;

		return o1.Priority - o2.Priority;
	    }
	}
	
    }
}
