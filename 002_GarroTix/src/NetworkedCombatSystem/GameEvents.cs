/*
 * Defines the result events the combat system raises after a unit turns, is placed or lifted, is
 * added or removed, after an action is rejected or accepted, and when the turn passes between
 * players. Each event stores plain integer ids rather than object references. Its Unit, Tile or
 * Player properties look those ids up in Combat.Model or Combat.PlayerManager when they are read,
 * so the answer reflects the model at that moment, not at creation. Every class is marked
 * Serializable, derives from BaseEvent and passes the SerializationInfo to BaseEvent in its
 * protected deserialization constructor.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
    // ======================================

    #region DirectionChangedEvent
    /// <summary>
    /// This event is triggered after change of unit's Dir property.
    /// </summary>
    [Serializable]
    public class DirectionChangedEvent : BaseEvent, IResultEvent
    {
	#region Members
	// unitId - even if handled by View (unit should be accesible throught Model)
	protected int unitId = -1;
	#endregion
	
	#region Serialization
	/// <summary>
	/// Deserialization constructor invoked when the event is read back; it hands info and context
	/// to BaseEvent.
	/// </summary>
	protected DirectionChangedEvent(SerializationInfo info, StreamingContext context)
	    : base(info, context)
	{
	}

	public DirectionChangedEvent()
	{
	}

	/// <summary>
	/// Captures only unit.Id, so unit must not be null; later reads of Unit go back through the
	/// model.
	/// </summary>
	public DirectionChangedEvent(GameUnit unit)
	{
	    this.unitId = unit.Id;
	}
	#endregion

	#region Properties
	public GameUnit Unit
	{
	    // GameModel.GetUnit returns null for an id missing from its hash, so with the default -1,
	    // or with a unit the model no longer indexes, this yields null.
	    get { return Combat.Model.GetUnit(unitId); }
	}
	#endregion
    }
    #endregion // DirectionChangedEvent

    // ======================================

    #region PoseUnitEvent
    [Serializable]
    public class PoseUnitEvent : BaseEvent, IResultEvent
    {
	#region Members
	// unitId - even if handled by View (unit should be accessible throught Model)
	protected int unitId = -1;
	protected int tileId = - 1;
	protected bool posed = false;
	#endregion
	
	#region Serialization
	protected PoseUnitEvent(SerializationInfo info, StreamingContext context)
	    : base(info, context)
	{
	}

	/// <summary>
	/// Unposed form: tileId stays -1 and Posed is false, marking the unit as taken off the grid
	/// rather than placed.
	/// </summary>
	public PoseUnitEvent(GameUnit unit)
	{
	    this.unitId = unit.Id;
	    this.tileId = -1;
	    this.posed = false;
	}

	/// <summary>
	/// Posed form: records the target tile's id and sets Posed, so handlers can tell a placement
	/// from a removal by Posed alone.
	/// </summary>
	public PoseUnitEvent(GameUnit unit, TileModel tile)
	{
	    this.unitId = unit.Id;
	    this.tileId = tile.Id;
	    this.posed = true;
	}
	#endregion

	#region Properties
	public int UnitId
	{
	    get{ return unitId; }
	}

	public GameUnit Unit
	{
	    get { return Combat.Model.GetUnit(unitId); }
	}
	public TileModel Tile
	{
	    // Resolved through the model's grid at read time; the stored tileId is -1 for the unposed
	    // form.
	    get {
		GameModel gm = Combat.Model;
		return gm.GetTile(tileId);
	    }
	}

	public bool Posed
	{
	    get{ return posed; }
	}
	#endregion
    }
    #endregion // PoseUnitEvent

    #region UnitAddedEvent
    [Serializable]
    public class UnitAddedEvent : BaseEvent, IResultEvent
    {
	#region Members
	// unitId - even if handled by View (unit should be accesible throught Model)
	protected int unitId = -1;
	#endregion
	
	#region Serialization
	protected UnitAddedEvent(SerializationInfo info, StreamingContext context)
	    : base(info, context)
	{
	}

	public UnitAddedEvent()
	{
	}

	public UnitAddedEvent(GameUnit unit)
	{
	    this.unitId = unit.Id;
	}
	#endregion

	#region Properties
	public GameUnit Unit
	{
	    get { return Combat.Model.GetUnit(unitId); }
	}
	#endregion
    }
    #endregion // UnitAddedEvent

    #region UnitRemoved
    /// <summary>
    /// Like the other events this one is marked Serializable.
    /// </summary>
    [Serializable]
    public class UnitRemovedEvent : BaseEvent, IResultEvent
    {
	#region Members
	// unitId - even if handled by View (unit should be accesible throught Model)
	protected int unitId = -1;
	#endregion

	#region Serialization
	protected UnitRemovedEvent(SerializationInfo info, StreamingContext context)
	    : base(info, context)
	{
	}

	public UnitRemovedEvent()
	{
	}

	public UnitRemovedEvent(GameUnit unit)
	{
	    this.unitId = unit.Id;
	}
	#endregion

	#region Properties
	/// <summary>
	/// Gives the stored id without a model lookup, while Unit below resolves to null once GetUnit
	/// no longer finds it.
	/// </summary>
	public int UnitId
	{
	    get { return unitId; }
	}

	public GameUnit Unit
	{
	    get { return Combat.Model.GetUnit(unitId); }
	}
	#endregion
    }
    #endregion // UnitRemoved

    #region ActionIllegalEvent
    /// <summary>
    /// Notifies frontend that given action is not valid in current game state. player cant do that!
    /// </summary>
    [Serializable]
    public class ActionIllegalEvent : BaseEvent, IResultEvent
    {
	#region Serialization
	protected ActionIllegalEvent(SerializationInfo info, StreamingContext context)
	    : base(info, context)
	{
	}

	/// <summary>
	/// Carries no data; its type alone tells the frontend the action was refused.
	/// </summary>
	public ActionIllegalEvent()
	{
	}
	#endregion
    }
    #endregion ActionIllegalEvent

    #region ActionOKEvent
    /// <summary>
    /// Notifies frontend that valid action was successfully processed.
    /// </summary>
    [Serializable]
    public class ActionOKEvent : BaseEvent, IResultEvent
    {
	#region Serialization
	protected ActionOKEvent(SerializationInfo info, StreamingContext context)
	    : base(info, context)
	{
	}

	public ActionOKEvent()
	{
	}
	#endregion
    }
    #endregion ActionOKEvent

    #region NextTurnEvent
    [Serializable]
    public class NextTurnEvent : BaseEvent, IResultEvent
    {
	#region Members
	protected int oldPlayerId = -1;
	protected int newPlayerId = -1;
	protected bool forced = false;
	#endregion

	#region Serialization
	protected NextTurnEvent(SerializationInfo info, StreamingContext context)
	    : base(info, context)
	{
	}

	public NextTurnEvent()
	{
	}

	/// <summary>
	/// Both players must be non-null; only their ids are stored, and forced is kept as given.
	/// </summary>
	public NextTurnEvent(Player oldPlayer, Player newPlayer, bool forced)
	{
	    this.oldPlayerId = oldPlayer.Id;
	    this.newPlayerId = newPlayer.Id;
	    this.forced = forced;
	}
	#endregion
	
	#region Properties
	/// <summary>
	/// The setters let the ids change after construction, and OldPlayer and NewPlayer follow
	/// whatever value is set here.
	/// </summary>
	public int OldPlayerId
	{
	    get { return oldPlayerId; }
	    set { oldPlayerId = value; }
	}

	public int NewPlayerId
	{
	    get { return newPlayerId; }
	    set { newPlayerId = value; }
	}

	public bool Forced
	{
	    get { return forced; }
	    set { forced = value; }
	}

	public Player OldPlayer
	{
	    // GetPlayerById treats the id as an index into the player list, so -1 or any id past the
	    // end gives null.
	    get { return Combat.PlayerManager.GetPlayerById(oldPlayerId); }
	}

	public Player NewPlayer
	{
	    get { return Combat.PlayerManager.GetPlayerById(newPlayerId); }
	}
	#endregion
    }
    #endregion // NextTurnEvent
}
