/*
 * Models one genestealer entry point: it holds the units waiting there, counts its blips, and
 * answers whether blips can be placed or units can enter. Only the entity path and the unit list
 * are persisted. The entity, its entry tile and the must-lurk tile set sit in non-serialized
 * fields and are rebuilt lazily on first access, including after deserialization. PlaceUnit and
 * RemoveUnit keep BlipsCount in step with the blips in the list and set or clear each unit's
 * LurkPlace back-reference. The availability checks combine GenestealerData settings read from
 * SHModel, marines near the entry, door state and marine line of sight.
 */
using System;
using System.Collections.Generic;
using EvteLio.MissionControlSystem;
using GarroTix.NetworkedCombatSystem.GameActions;

namespace GarroTix.NetworkedCombatSystem.Model
{
	[System.Serializable]
	public class LurkPlace : System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// PlaceUnit enforces this limit on blips per place; non-blip units are not counted against
		/// it.
		/// </summary>
		public static readonly int MaxBlipCount = 3;
		/// <summary>
		/// The marine search reaches MustLurkMarineRange - 1, that is 5 steps, from the entry
		/// point.
		/// </summary>
		public static readonly int MustLurkMarineRange = 6;

		[NonSerialized]
		private SHTileModel entryPoint;
		[NonSerialized]
		private List<SHTileModel> mustLurkTiles;
		
		private string entityPath = "";
		[NonSerialized]
		private GSEntryEntity entity;

		[CustomSerialized]
		private List<SHUnit> units = new List<SHUnit>();
	
		/// <summary>
		/// Basic fields come from the helper and units is read separately under the key
		/// GetObjectData uses; the non-serialized caches stay null until their getters rebuild
		/// them.
		/// </summary>
		protected LurkPlace(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// assign all of the basic fields
			SerializationHelper.Deserialize(this, info, context);
			
			units = SerializationHelper.DeserializeList<SHUnit>(info, "units");
		}

		public LurkPlace(string entityPath)
		{
			this.entityPath = entityPath;
			
			BlipsCount = 0;
		}

		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			SerializationHelper.Serialize(this, info, context);
			
			SerializationHelper.SerializeList<SHUnit>(info, "units", units);
		}
		
		public int BlipsCount
		{
			get;
			private set;
		}

		/// <summary>
		/// Resolved once from the entity's tile id and then cached, so it depends on Entity
		/// resolving first.
		/// </summary>
		public SHTileModel EntryPoint
		{
			get
			{
				if (entryPoint == null)
				{
					entryPoint = SHModel.Instance.GetTile(Entity.TileId);
				}
				
				return entryPoint;
			}
		}
		
		public List<SHTileModel> MustLurkTiles
		{
			get
			{
				if (mustLurkTiles == null)
				{
					BuildMustLurkTiles();
				}
				
				return mustLurkTiles;
			}
		}

		/// <summary>
		/// Looked up by path on each access until found; a failed lookup logs an error, returns
		/// null, and is retried on the next access.
		/// </summary>
		public GSEntryEntity Entity
		{
			get
			{
				if (entity == null)
				{
					entity = MissionControlManager.Instance.GetEntity(entityPath) as GSEntryEntity;
				}
				
				if (entity == null)
				{
					Debugger.LogError("Cannot find SpawnEntity for LurkPlace ! Path: " + entityPath);
				}
				
				return entity;
			}
		}

		public List<SHUnit> Units
		{
			get
			{
				return units;
			}
		}
		
		/// <summary>
		/// Collects the tiles touched by a path search from the entry point, then adds the entry
		/// tile if the search left it out, so HasMarinesNear also sees a marine standing on the
		/// entrance.
		/// </summary>
		private void BuildMustLurkTiles()
		{
			mustLurkTiles = new List<SHTileModel>();
			
			Dictionary<int, GamePathNode> touchedTiles;
			PathHelper.Instance.SearchForTiles(this.EntryPoint, null, MustLurkMarineRange - 1, UnitDirections.None, false, null, out touchedTiles);	
			
			foreach (GamePathNode node in touchedTiles.Values)
			{
				mustLurkTiles.Add(node.Tile);
			}
			
			//Always add the tile itself
			if (!mustLurkTiles.Contains(this.EntryPoint))
			{
				mustLurkTiles.Add(this.EntryPoint);
			}
		}
		
		/// <summary>
		/// Returns a copy with blips ahead of all other units; List.Sort is not stable, so order
		/// within each group is not guaranteed.
		/// </summary>
		public List<SHUnit> GetSortedUnits()
		{
			List<SHUnit> result = new List<SHUnit>(units);
			
			result.Sort
			(
				(unit1, unit2) => 
				{
					if (unit1.ClassID == UnitClassID.Blip && unit2.ClassID != UnitClassID.Blip)
					{
						return -1;
					}
					else if (unit1.ClassID != UnitClassID.Blip && unit2.ClassID == UnitClassID.Blip)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			);
			
			return result;
		}

		public bool HasMaxBlips()
		{
			return BlipsCount == MaxBlipCount;
		}

		/// <summary>
		/// A blip is refused with an error when the place is full. A unit already in the list is
		/// ignored, so BlipsCount is never counted twice for it.
		/// </summary>
		public void PlaceUnit(SHUnit unit)
		{
			if (unit.ClassID == UnitClassID.Blip && HasMaxBlips())
			{
				Debugger.LogError("Trying to add more blips than available count !");
				return;
			}
			
			if (!units.Contains(unit))
			{
				units.Add(unit);
				unit.LurkPlace = this;
				
				if (unit.ClassID == UnitClassID.Blip)
				{
					BlipsCount++;
				}
			}
		}
		
		/// <summary>
		/// Units not in the list are ignored, so this path never lowers BlipsCount for a unit it
		/// does not hold.
		/// </summary>
		public void RemoveUnit(SHUnit unit)
		{
			if (units.Contains(unit))
			{
				units.Remove(unit);
				unit.LurkPlace = null;
				
				if (unit.ClassID == UnitClassID.Blip)
				{
					BlipsCount--;
				}
			}
		}
		
		/// <summary>
		/// Iterates a copy because RemoveUnit changes units, and changing a list while enumerating
		/// it throws. Each unit is detached before it is killed.
		/// </summary>
		public void RemoveAll()
		{
			List<SHUnit> list = new List<SHUnit>(units);
			
			foreach (SHUnit unit in list)
			{
				RemoveUnit(unit);
				unit.KillUnit();
			}
		}

		/// <summary>
		/// True when any must-lurk tile holds a living Faction1 unit.
		/// </summary>
		public bool HasMarinesNear()
		{
			List<SHTileModel> tiles = MustLurkTiles;
			
			foreach (SHTileModel tile in tiles)
			{
				if (!tile.IsEmpty() && !tile.Unit.IsDead() && tile.Unit.Faction == UnitFaction.Faction1)
				{
					return true;
				}
			}
			
			return false;
		}

        /// <summary>
        /// Fails when the entity is disabled, the place is full, a blip was already placed here
        /// this turn while OneBlipInAreaPerTurn is on, lurking is disabled and marines are near, or
        /// the entry holds a sealed door that is neither crashed nor opened.
        /// </summary>
        public bool IsAvailableToPlace()
		{
			if (!Entity.Enabled)
			{
				return false;
			}
			
			if (HasMaxBlips())
			{
				return false;
			}
			
			if (SHModel.Instance.GenestealerData.OneBlipInAreaPerTurn && HasPlacedBlipsInThisTurn())
			{
				return false;
			}
			
			if (!SHModel.Instance.GenestealerData.EnabledLurking && HasMarinesNear())
			{
				return false;
			}
			
			SHDoor door = EntryPoint.GetLevelObject<SHDoor>();
			
			if (door != null && door.Sealed && !door.Crashed && !door.Opened)
			{
				return false;
			}
		
			return true;
		}

		public bool IsAvailableToEnterFrom(SHUnit unit)
		{
			return IsAvailableToEnterFrom(unit, null, false);
		}
		
		public bool IsAvailableToEnterFrom(SHUnit unit, Dictionary<int, SHTileModel> losTiles)
		{
			return IsAvailableToEnterFrom(unit, losTiles, false);
		}
		
		/// <summary>
		/// The marine-proximity check applies to every caller. The must-lurk and line-of-sight
		/// checks apply only to blips, or to a null unit when alwaysBlip is set, and the marines'
		/// LOS tiles are fetched only when the caller passed none. The entrance must be free in
		/// every case.
		/// </summary>
		public bool IsAvailableToEnterFrom(SHUnit unit, Dictionary<int, SHTileModel> losTiles, bool alwaysBlip)
		{
			if (!SHModel.Instance.GenestealerData.EnabledLurking && HasMarinesNear())
			{
				return false;
			}
			
			//This is for entering lurk place itself
			if ((null != unit && unit.ClassID == UnitClassID.Blip) || alwaysBlip)
			{
				if (null != unit && unit.MustLurk)
				{
					return false;
				}
				
				if (losTiles == null)
				{
					losTiles = ActionHelper.Instance.GetMarinesLosTiles();
				}

				if (!EntryPoint.CanPlaceBlip(losTiles))
				{
					return false;
				}
			}
			
			if (!IsEntranceFree())
			{
				return false;
			}
		
			return true;
		}
		
		/// <summary>
		/// Blocked by a unit, a blocking object or flames on the entry tile, or by a closed,
		/// uncrashed door that cannot be opened or closed.
		/// </summary>
		public bool IsEntranceFree()
		{
			if (!EntryPoint.IsEmpty())
			{
				return false;
			}
			
			if (EntryPoint.MoveBlockedByObject)
			{
				return false;
			}
			
			if (EntryPoint.Flamed)
			{
				return false;
			}
			
			SHDoor door = EntryPoint.GetLevelObject<SHDoor>();
			
			if (door != null && !door.Opened && !door.Crashed)
			{
				if (!door.CanOpenClose())
				{
					return false;
				}
			}
			
			return true;
		}

		public bool IsAvailableToEnterBlipFrom(Dictionary<int, SHTileModel> losTiles)
		{
			return IsAvailableToEnterFrom(null, losTiles, true);
		}
		
		/// <summary>
		/// True if the unit on the entry tile, or any unit held here, has a PlaceTurn equal to the
		/// current turn.
		/// </summary>
		public bool HasPlacedBlipsInThisTurn()
		{
			if (!EntryPoint.IsEmpty() && EntryPoint.Unit.PlaceTurn == SHTurnController.Instance.CurrentTurn)
			{
				return true;
			}
			
			foreach (SHUnit unit in units)
			{
				if (unit.PlaceTurn == SHTurnController.Instance.CurrentTurn)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// A currentUnit not in the list gives index -1, so forward yields the first unit and
		/// backward yields null. Stepping past either end also returns null; for [a, b, c], forward
		/// from c gives index 3 and null.
		/// </summary>
		public SHUnit GetNextUnit(bool forward, SHUnit currentUnit)
		{
			SHUnit nextUnit = null;
			int index = units.FindIndex(x => x == currentUnit);
			
			if (forward)
			{
				index++;
			}
			else
			{
				index--;
			}
			
			if (index > -1 && index < units.Count)
			{
				nextUnit = units[index];
			}

			return nextUnit;
		}
	}
}
