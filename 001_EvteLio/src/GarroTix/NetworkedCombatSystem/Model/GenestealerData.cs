/*
 * Holds the genestealer side's blip settings, its blip stack and its lurk places, and serializes
 * them through SerializationHelper. Init regenerates the stack and rebuilds one LurkPlace per tile
 * carrying AISpawnMetadata. RegenerateStack uses the usual generator when both fixed counts are
 * zero and a fixed generator otherwise. GetBlipFromStack consumes the stack from the front and
 * counts how often it runs dry. GetSpawn picks the start or in-game blip count by comparing the
 * turn controller's turn count with its mission turn.
 */
using System;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem.Model
{
	[System.Serializable]
	public class GenestealerData : System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// GetSpawn returns this while the turn count is below the mission turn, and blipsGame
		/// afterwards.
		/// </summary>
		private int blipsStart = 2;
		private int blipsGame = 2;

		/// <summary>
		/// These three flags go to StackGenerator.GenerateUsualStack, so they only matter when both
		/// fixed counts are zero.
		/// </summary>
		private bool enabledBlip1 = true;
		private bool enabledBlip2 = true;
		private bool enabledBlip3 = true;
		
		private bool enabledLurking = true;
		private bool refillStack = true;
		
		/// <summary>
		/// A nonzero value here or in fixedGSCount makes RegenerateStack build the stack with
		/// GenerateFixedStack instead of the usual generator.
		/// </summary>
		private int fixedBlipsCount = 0;
		private int fixedGSCount = 0;
		/// <summary>
		/// GetBlipFromStack increments this each time a draw leaves the stack empty; nothing here
		/// resets it, and its property has no setter.
		/// </summary>
		private int emptyCount = 0;
		
		private bool oneBlipInAreaPerTurn = false;
		
		private bool hasBroodlord = false;
		private bool broodlordRevealed = false;
		
		[CustomSerialized]
		private List<int> blipStack = new List<int>();
		
		// Key : tile Id ; Value : data of this place
		[CustomSerialized]
		private Dictionary<int, LurkPlace> lurkPlaces = new Dictionary<int, LurkPlace>();
	
		
		/// <summary>
		/// Basic fields come from the helper, while the two collections are read separately under
		/// the same keys GetObjectData writes, so those key strings must stay in step.
		/// </summary>
		protected GenestealerData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// assign all of the basic fields
			SerializationHelper.Deserialize(this, info, context);
			
			blipStack = SerializationHelper.DeserializeList<int>(info, "blipStack");
			lurkPlaces = SerializationHelper.DeserializeDictionary<int, LurkPlace>(info, "lurkPlaces");
		}

		public GenestealerData()
		{
			
		}

		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			SerializationHelper.Serialize(this, info, context);
			
			SerializationHelper.SerializeList<int>(info, "blipStack", blipStack);
			SerializationHelper.SerializeDictionary<int, LurkPlace>(info, "lurkPlaces", lurkPlaces);
		}

		public bool HasBroodlord
		{
			get
			{
				return hasBroodlord;
			}
			set
			{
				hasBroodlord = value;
			}
		}
		
		public bool BroodlordRevealed
		{
			get
			{
				return broodlordRevealed;
			}
			set
			{
				broodlordRevealed = value;
			}
		}
		
		public int BlipsStart
		{
			get
			{
				return blipsStart;
			}
			set
			{
				blipsStart = value;
			}
		}
		
		public int BlipsGame
		{
			get
			{
				return blipsGame;
			}
			set
			{
				blipsGame = value;
			}
		}
		
		public bool EnabledBlip1
		{
			get
			{
				return enabledBlip1;
			}
			set
			{
				enabledBlip1 = value;
			}
		}
		
		public bool EnabledBlip2
		{
			get
			{
				return enabledBlip2;
			}
			set
			{
				enabledBlip2 = value;
			}
		}
		
		public bool EnabledBlip3
		{
			get
			{
				return enabledBlip3;
			}
			set
			{
				enabledBlip3 = value;
			}
		}
		
		public int FixedBlipsCount
		{
			get
			{
				return fixedBlipsCount;
			}
			set
			{
				fixedBlipsCount = value;
			}
		}
		
		public int FixedGSCount
		{
			get
			{
				return fixedGSCount;
			}
			set
			{
				fixedGSCount = value;
			}
		}
		
		public bool EnabledLurking
		{
			get
			{
				return enabledLurking;
			}
			set
			{
				enabledLurking = value;
			}
		}
		
		public bool RefillStack
		{
			get
			{
				return refillStack;
			}
			set
			{
				refillStack = value;
			}
		}
		
		public int EmptyCount
		{
			get
			{
				return emptyCount;
			}
		}

		public bool OneBlipInAreaPerTurn
		{
			get
			{
				return oneBlipInAreaPerTurn;
			}
			set
			{
				oneBlipInAreaPerTurn = value;
			}
		}

		public List<int> BlipStack
		{
			get
			{
				return blipStack;
			}
		}

		public Dictionary<int, LurkPlace> LurkPlaces
		{
			get
			{
				return lurkPlaces;
			}
		}

		/// <summary>
		/// Regenerates the stack first, then clears lurkPlaces and refills it keyed by tile id,
		/// each place storing its spawn entity's path; a repeated tile id overwrites the earlier
		/// entry.
		/// </summary>
		public void Init()
		{
			RegenerateStack();
			
			lurkPlaces.Clear();
			List<SHTileModel> tiles = SHModel.Instance.GetTilesWithMetaObject<AISpawnMetadata>();
			
			foreach (SHTileModel tile in tiles)
			{
				AISpawnMetadata meta = tile.Meta.FindMetaObject<AISpawnMetadata>();
				lurkPlaces[tile.Id] = new LurkPlace(meta.SpawnEntity.Path);
			}
		}
		
		/// <summary>
		/// With no first blip unit in the model this reads the front of the stack, so the stack
		/// must then be non-empty or the List indexer throws.
		/// </summary>
		public int GetTopBlipCapacity()
		{
			if (SHModel.Instance.FirstBlipUnit != null)
			{
				return SHModel.Instance.FirstBlipUnit.BlipCapacity;
			}
			
			return this.BlipStack[0];
		}
		
		public void RegenerateStack()
		{
			blipStack.Clear();
			
			if (fixedGSCount == 0 && fixedBlipsCount == 0)
			{
				blipStack.AddRange(StackGenerator.GenerateUsualStack(enabledBlip1, enabledBlip2, enabledBlip3));
				
				// On this level, once the model's genestealer data reports the stack has run dry
				// at least once, all three blip kinds are switched off after this generation, so
				// later regenerations pass false for each to the usual generator.
				if (SHModel.Instance.LevelName == "SinOfDamnation/Mission 10" && SHModel.Instance.GenestealerData.EmptyCount != 0)
				{
					enabledBlip1 = false;
					enabledBlip2 = false;
					enabledBlip3 = false;
				}
			}
			else
			{
				blipStack.AddRange(GenerateFixedStack());
			}
		}
		
		/// <summary>
		/// With refill on, the stack counts as unlimited and int.MaxValue is reported; otherwise
		/// the real remaining count is returned.
		/// </summary>
		public int GetAvailableBlipsCount()
		{
			if (!refillStack)
			{
				return blipStack.Count;
			}
			
			return int.MaxValue;
		}

		/// <summary>
		/// Returns -1 on an empty stack without touching emptyCount. Example: for [1, 2] the first
		/// call returns 1, the second returns 2 and raises emptyCount to 1, and a third returns -1.
		/// </summary>
		public int GetBlipFromStack()
		{
			if (blipStack.Count == 0)
			{
				return -1;
			}
			
			int front = blipStack[0];
			blipStack.RemoveAt(0);
			
			if (blipStack.Count == 0)
			{
				emptyCount++;
			}

			return front;
		}
		
		/// <summary>
		/// Only reached when at least one fixed count is nonzero. A lone positive count picks its
		/// single-kind generator, and any other combination goes to the mixed generator; the list
		/// from the out parameter is discarded.
		/// </summary>
		private List<int> GenerateFixedStack()
		{
			if (fixedBlipsCount > 0 && fixedGSCount == 0)
			{
				List<int> blipsStack;
				return StackGenerator.GenerateFixedBlipsStack(fixedBlipsCount, out blipsStack);
			}
			else if (fixedGSCount > 0 && fixedBlipsCount == 0)
			{
				return StackGenerator.GenerateFixedGSStack(fixedGSCount);
			}
			else
			{
				return StackGenerator.GenerateFixedBlipsAndGSStack(fixedBlipsCount, fixedGSCount);
			}
		}

		/// <summary>
		/// Sums the free blip slots of places that pass IsAvailableToPlace. Example: two available
		/// places holding 1 and 0 blips give 2 + 3 = 5; a full place is already filtered out by
		/// that check.
		/// </summary>
		public int GetRemainingLurkSpace()
		{
			int space = 0;
			
			foreach (LurkPlace place in lurkPlaces.Values)
			{
				if (!place.IsAvailableToPlace())
				{
					continue;
				}
					
				space += LurkPlace.MaxBlipCount - place.BlipsCount;
			}

			return space;
		}

		/// <summary>
		/// Clears MustLurk on every unit held in every lurk place.
		/// </summary>
		public void ClearMustLurkBlips()
		{
			foreach (LurkPlace place in lurkPlaces.Values)
			{
				foreach (SHUnit unit in place.Units)
				{
					unit.MustLurk = false;
				}
			}
		}

		public LurkPlace GetLurkPlace(SHTileModel tile)
		{
			return GetLurkPlace(tile.Id);
		}
		
		/// <summary>
		/// Returns null rather than throwing for a tile that has no lurk place.
		/// </summary>
		public LurkPlace GetLurkPlace(int tileId)
		{
			LurkPlace value;
			
			if (!lurkPlaces.TryGetValue(tileId, out value))
			{
				return null;
			}
			
			return value;
		}

		/// <summary>
		/// MissionTurn defaults to int.MaxValue, so blipsStart is always returned unless a mission
		/// turn has been set.
		/// </summary>
		public int GetSpawn()
		{
			if (SHTurnController.Instance.TurnsCount < SHTurnController.Instance.MissionTurn)
			{
				return blipsStart;
			}
			
			return blipsGame;
		}
	}
}
