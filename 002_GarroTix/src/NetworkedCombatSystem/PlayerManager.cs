/*
 * Owns the ordered list of players in a combat and answers lookups by id, name, network id,
 * faction, relation and result. Relation lookups rely on Player.GetRelation and
 * Player.BelongsToMe, so their answers depend on Combat.CombatType and the local node id. The list
 * is written and read under the key players through SerializationHelper.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem
{
    [Serializable]
    public class PlayerManager : ISerializable
    {
	#region Members
	[CustomSerialized]
	private List<Player> players  = new List<Player>();
	#endregion

	#region Serialization
	protected PlayerManager(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Deserialize(this, info, context);

	    players = SerializationHelper.DeserializeList<Player>(info, "players");
	}
	
	public PlayerManager()
	{
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
	    SerializationHelper.Serialize(this, info, context);

	    SerializationHelper.SerializeList<Player>(info, "players", players);
	}
	#endregion

	#region Properties
	public List<Player> Players
	{
	    get { return players; }
	}
	#endregion

	#region Methods
	/// <summary>
	/// Copies the list, so later changes to the caller's list do not alter the players held here;
	/// the Player objects themselves are shared.
	/// </summary>
	public void SetPlayers(List<Player> pl)
	{
	    players = new List<Player>(pl);
	}

	/// <summary>
	/// The id is used as a list position, so a lookup finds the right player only while each
	/// player's Id equals its index. Out-of-range ids, including -1, return null.
	/// </summary>
	public Player GetPlayerById(int id)
	{
	    if (id < 0 || id >= players.Count)
	    {
		return null;
	    }
	    return players[id];
	}

	public Player GetPlayerByName(String name)
	{
	    foreach (Player pl in players)
	    {
		if (pl.Name == name)
		{
		    return pl;
		}
	    }
	    return null;
	}

	/// <summary>
	/// Returns null in single combat; otherwise returns the first player that
	/// BelongsToMyNetworkClient accepts.
	/// </summary>
	public Player GetMyNetworkPlayer()
	{
	    if (Combat.CombatType == CombatTypes.Single)
	    {
		return null;
	    }

	    foreach (Player elem in players)
	    {
		if (elem.BelongsToMyNetworkClient())
		{
		    return elem;
		}
	    }
	    return null;
	}

	public Player GetCoopNetworkPlayer()
	{
	    if (Combat.CombatType == CombatTypes.Single)
	    {
		return null;
	    }

	    foreach (Player elem in players)
	    {
		if (elem.GetRelation() == PlayerRelation.Friend)
		{
		    return elem;
		}
	    }
	    return null;
	}

	/// <summary>
	/// In single combat this is the first Faction1 player, and in networked combat it is the first
	/// player matching the local node.
	/// </summary>
	public Player GetMyPlayer()
	{
	    // player to whom belongs the ui
	    foreach (Player elem in players)
	    {
		if (elem.BelongsToMe())
		{
		    return elem;
		}
	    }
	    return null;
	}

	// network id is matching LAN node's address (Guid)
	public Player GetPlayerByNetworkId(String id)
	{
	    foreach (Player elem in players)
	    {
		if (elem.NetworkId == id)
		{
		    return elem;
		}
	    }
	    return null;
	}

	/// <summary>
	/// The same search as GetCoopNetworkPlayer without the single-combat check. GetRelation never
	/// yields Friend in single combat, so both return null there.
	/// </summary>
	public Player GetFriendPlayer()
	{
	    foreach (Player elem in players)
	    {
		if (elem.GetRelation() == PlayerRelation.Friend)
		{
		    return elem;
		}
	    }
	    return null;
	}

	public Player GetEnemyPlayer()
	{
	    foreach (Player elem in players)
	    {
		if (elem.GetRelation() == PlayerRelation.Enemy)
		{
		    return elem;
		}
	    }
	    return null;
	}

	/// <summary>
	/// Returns the first player with Won set, and null while no result has been recorded.
	/// </summary>
	public Player GetWinner()
	{
	    foreach (Player elem in players)
	    {
		if (elem.Won)
		{
		    return elem;
		}
	    }
	    return null;
	}

	public Player GetLoser()
	{
	    foreach (Player elem in players)
	    {
		if (elem.Lost)
		{
		    return elem;
		}
	    }
	    return null;
	}

	public void SetPlayerWon(Player pl)
	{
	    SetPlayerWon(pl.Id);
	}

	/// <summary>
	/// Unknown ids are ignored, and setting Won also clears the player's Lost flag.
	/// </summary>
	public void SetPlayerWon(int id)
	{
	    Player pl = GetPlayerById(id);
	    if (pl != null)
	    {
		pl.Won = true;
	    }
	}

	public void SetPlayerLost(Player pl)
	{
	    SetPlayerLost(pl.Id);
	}

	public void SetPlayerLost(int id)
	{
	    Player pl = GetPlayerById(id);
	    if (pl != null)
	    {
		pl.Lost = true;
	    }
	}

	public Player GetPlayerByFaction(UnitFaction faction)
	{
	    for (int i = 0; i < players.Count; i++)
	    {
		Player p = players[i];
		if (p.Faction == faction)
		{
		    return p;
		}
	    }
	    return null;
	}
	#endregion
    }
}
