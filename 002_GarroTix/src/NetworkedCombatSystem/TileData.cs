/*
 * Holds the per-tile game state kept apart from the tile itself: an occupying unit id, flags that
 * block movement and line of sight, and the level objects on the tile. IsDefault tells the game
 * model when an entry carries nothing beyond the defaults and need not be stored.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;


namespace GarroTix.NetworkedCombatSystem
{
    // data independent from tile
    [Serializable]
    public class TileData : ISerializable
    {
	#region Members
	protected int id = -1;
	protected int unitId = -1;

	protected bool moveBlockedByObject = false;
	protected bool moveBlockedByDoor = false;
	protected bool losBlockedByObject = false;

	[CustomSerialized]
	protected List<LevelObject> levelObjects = new List<LevelObject>();
	#endregion

	#region Serialization
	/// <summary>
	/// Plain fields come from SerializationHelper, and then the object list is read under the key
	/// levelObjects that GetObjectData writes.
	/// </summary>
	protected TileData(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Deserialize(this, info, context);

	    levelObjects = SerializationHelper.DeserializeList<LevelObject>(info, "levelObjects");
	}

	public TileData(int id)
	{
	    this.id = id;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Serialize(this, info, context);

	    SerializationHelper.SerializeList<LevelObject>(info, "levelObjects", levelObjects);
	}
	#endregion

	#region Methods
	/// <summary>
	/// True only when no unit is recorded, no blocking flag is set and the object list is empty. A
	/// subclass that adds state must extend this check, or GameModel.UpdateTileData will drop
	/// entries that hold only that state.
	/// </summary>
	public virtual bool IsDefault()
	{
	    return unitId == -1 &&
		!moveBlockedByObject &&
		!moveBlockedByDoor &&
		!losBlockedByObject &&
		levelObjects.Count == 0;
	}
	#endregion

	#region Properties
	public int Id
	{
	    get { return id; }
	}

	public List<LevelObject> LevelObjects
	{
	    get { return levelObjects; }
	    set { levelObjects = value; }
	}

	public bool LosBlockedByObject
	{
	    get { return losBlockedByObject; }
	    set { losBlockedByObject = value; }
	}

	public bool MoveBlockedByDoor
	{
	    get { return moveBlockedByDoor; }
	    set { moveBlockedByDoor = value; }
	}

	public bool MoveBlockedByObject
	{
	    get { return moveBlockedByObject; }
	    set { moveBlockedByObject = value; }
	}

	public int UnitId
	{
	    get { return unitId; }
	    set { unitId = value; }
	}
	#endregion
    }
}
