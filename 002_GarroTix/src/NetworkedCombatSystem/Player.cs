/*
 * Describes one participant in a combat: its id, faction, controller type, display name and label,
 * network node id, win and loss flags, and extra turns. GetRelation, BelongsToMe and
 * BelongsToMyNetworkClient classify the player relative to the local client. They use faction
 * alone in single combats and the network id in networked ones. Fields are serialized through
 * SerializationHelper.
 */
using System;

using UnityEngine;

using System.Runtime.Serialization;

using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
    [Serializable]
    public class Player : ISerializable
    {
	#region Members
	protected int id = -1;
	
	protected String networkId = String.Empty;
	
	protected bool won;
	protected bool lost;

	protected UnitFaction faction;
	protected UnitControllerType controller;
	protected String name = String.Empty;
	protected String label = String.Empty;

	// bonus for next X turns
	protected int extraTurns;
	#endregion

	#region Serialization
	protected Player(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Deserialize(this, info, context);
	}

	public Player()
	{
	}

	public Player(int id, String name, UnitFaction fact,
	    UnitControllerType ctrl, String label, String networkId)
	{
	    this.id = id;
	    this.name = name;
	    this.faction = fact;
	    this.controller = ctrl;
	    this.label = label;
	    this.networkId = networkId;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Serialize(this, info, context);
	}
	#endregion

	#region Properties
	public String Label
	{
	    get {
		return label;
	    }
	    set {
		label = value;
	    }
	}

	public String Name
	{
	    get {
		return name;
	    }
	    set {
		name = value;
	    }
	}

	public UnitControllerType Controller
	{
	    get {
		return controller;
	    }
	}

	public UnitFaction Faction
	{
	    get {
		return faction;
	    }
	}

	/// <summary>
	/// Setting Lost to true clears Won, and setting Won to true clears Lost, so a setter call never
	/// leaves both true; setting either to false leaves the other untouched.
	/// </summary>
	public bool Lost
	{
	    get { return lost; }
	    set {
		lost = value;
		if (lost)
		{
		    won = false;
		}
	    }
	}

	public bool Won
	{
	    get { return won; }
	    set {
		won = value;
		if (won)
		{
		    lost = false;
		}
	    }
	}

	public int Id
	{
	    get { return id; }
	}

	// used in network games
	public String NetworkId
	{
	    get { return networkId; }
	    set { networkId = value; }
	}

	public int ExtraTurns
	{
	    get { return extraTurns; }
	    set { extraTurns = value; }
	}
	#endregion

	#region Methods
	/// <summary>
	/// In single combat only Faction1 counts as Me, and every other player is Enemy, never Friend.
	/// In networked combat a local network player must exist, since its Id is read without a null
	/// check, and a different player sharing its faction is Friend.
	/// </summary>
	public PlayerRelation GetRelation()
	{
	    if (Combat.CombatType == CombatTypes.Single)
	    {
		if (faction == UnitFaction.Faction1)
		{
		    return PlayerRelation.Me;
		}
		return PlayerRelation.Enemy;
	    }
			
	    // else
	    Player plMe = Combat.PlayerManager.GetMyNetworkPlayer();

	    if (Id == plMe.Id)
	    {
		return PlayerRelation.Me;
	    }
	    if (faction == plMe.Faction)
	    {
		return PlayerRelation.Friend;
	    }
	    return PlayerRelation.Enemy;
	}

	public bool BelongsToMe()
	{
	    if (Combat.CombatType == CombatTypes.Single)
	    {
		return Faction == UnitFaction.Faction1;
	    }
	    // LAN network
	    return BelongsToMyNetworkClient();
	}

	/// <summary>
	/// Single combat counts every player as local. Otherwise AI players never belong to this
	/// client, and a human player matches when its NetworkId equals Combat.NodeId.
	/// </summary>
	public bool BelongsToMyNetworkClient()
	{
	    if (Combat.CombatType == CombatTypes.Single)
	    {
		return true;
	    }

	    if (Controller == UnitControllerType.AI)
	    {
		return false;
	    }
	    // could be remote human player...
	    return NetworkId == Combat.NodeId;
	}
	#endregion
    }
}
