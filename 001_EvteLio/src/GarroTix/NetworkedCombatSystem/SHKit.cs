/*
 * Defines serializable combat items built from a weapon kit: a base kit that reads its flags from
 * the kit's base stats, and a servo skull subtype. Activating the skull spends AP, drops it as an
 * object unit on the chosen tile and gives it a field of 2 charges. Each attack on it uses one
 * charge and returns an attack event aimed at that object unit. While charges remain,
 * UpdateDirection turns the skull toward the closest Faction1 unit in line of sight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem
{
	[Serializable]
	public class SHKit : SHUnitItem, ISerializable
	{
		#region Constructors

		protected SHKit(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public SHKit(WeaponKit kit)
			: base(kit)
		{
		}

		#endregion

		public string GetObjectId()
		{
			return Id;
		}
		
		public bool IsUnitObjectItem()
		{
            // The base value comes back as object and is unboxed to bool, so a stat holding any
            // other type throws InvalidCastException.
            return (bool)GetWeaponKit().GetBaseValue(WeaponKitStatsBase.UnitObjectItem);
		}
		
		public bool CanActivate()
		{
			return (bool) GetWeaponKit().GetBaseValue(WeaponKitStatsBase.Activate);
		}

        public bool CanDrop()
		{
			return (bool) GetWeaponKit().GetBaseValue(WeaponKitStatsBase.CanDrop);
		}
	}
	
	// ----------------------------------------------------------------------------------------
	[Serializable]
	public class SHServoSkull : SHKit, ISerializable
	{
		#region Constructors

		protected SHServoSkull(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public SHServoSkull(WeaponKit kit)
			: base(kit)
		{
		}

		#endregion

		/// <summary>
		/// Tile radius used both to choose drop tiles and to search for a unit to face.
		/// </summary>
		public static readonly int range = 6;
		
		private SHUnit objectUnit;
		/// <summary>
		/// Remaining charges: 0 until activation sets it to 2.
		/// </summary>
		private int field = 0;
		
		public override int ApCost
		{
			get
			{
				return 2;
			}
		}
		

		public SHUnit ObjectUnit
		{
			get
			{
				return objectUnit;
			}
		}

		public int Field
		{
			get
			{
				return field;
			}
		}

		public override bool Activate(TileModel tile, out object result, params object[] specialArguments)
		{
			SHTileModel targetTile = tile as SHTileModel;
			SHUnit unit = GetUnit();
			// No AP check is made here; GetAvailableTiles returns no tiles when AP is below
			// ApCost.
			unit.RemoveAP(ApCost);

			objectUnit = unit.DropObject(this, targetTile);
			objectUnit.ServoSkullLogic = this;
			objectUnit.Pickable = false;
			// Must run after objectUnit is assigned, because ActivateField reads
			// objectUnit.SafeTile.
			ActivateField();
			Combat.ActionResolver.RegisterResultEvent(new ServoSkullActivatedEvent(unit, this));

			result = null;
			return true;
		}
		
		public override ArrayList GetAvailableTiles()
		{
			ArrayList result = new ArrayList();
			
			SHUnit unit = GetUnit();
			
			// Check AP cost
			if (unit.AP < ApCost)
			{
				// For example, a unit with 1 AP against a cost of 2 gets an empty list.
				return result;
			}
			
			// Get all tiles in the field range
			ArrayList tiles = SHUnit.GetLoSTiles(unit, unit.SafeTile, range, null);
			
			// Filter tiles
			foreach (SHTileModel tile in tiles)
			{
				if (!tile.IsEmpty())
				{
					continue;
				}

				if (tile.ObjectUnit != null)
				{
					continue;
				}
				
				// Skip tiles with a closed, intact door
				SHDoor door = tile.GetDoor();

				// An opened or crashed door does not exclude the tile; only a closed, intact one
				// does.
				if (door != null && !door.Opened && !door.Crashed)
				{
					continue;
				}
				
				result.Add(tile);
			}
			
			return result;
		}
		
		private void ActivateField()
		{
			field = 2;
			objectUnit.SafeTile.RecalculateObjectBlocks();
		}
		
		public AttackEvent Attack(SHUnit attacker)
		{
			field--;

			// Clamped so charges never go negative: starting at 2, three attacks leave 1, 0, 0.
			if (field < 0)
			{
				field = 0;
			}

			// The field changed, so object blocks on the skull's tile are recomputed.
			objectUnit.SafeTile.RecalculateObjectBlocks();

            AttackEvent attack = new AttackEvent(attacker, attacker.GetCloseWeapon(), objectUnit.SafeTile, false);
			attack.AddTarget(objectUnit, false);
			return attack;
		}
		
		public void UpdateDirection()
		{
			// Returns without registering a turn event once the field is used up.
			if (field <= 0)
			{
				return;
			}

			if (objectUnit == null || objectUnit.IsFree())
			{
				return;
			}

			// Obtain the closest enemy in LoS
			SHTileModel tile = objectUnit.SafeTile;
			ArrayList tiles = SHModel.Instance.GetTilesInRange(tile, range);

			SHTileModel targetTile = null;
			int minDist = int.MaxValue;
			// Shared by reference across every line-of-sight check in this loop.
			Dictionary<int, bool> buffer = new Dictionary<int, bool>();
			foreach (SHTileModel actionTile in tiles)
			{
				if (actionTile.Id == tile.Id)
				{
					continue;
				}

				if (actionTile.IsEmpty())
				{
					continue;
				}

				if (actionTile.Unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (!ActionHelper.Instance.SHLoSCheck(tile, actionTile, null, ref buffer))
				{
					continue;
				}

				int dist = actionTile.Distance(tile);

				// Strict comparison, so on equal distances the first tile in list order is kept.
				if (dist < minDist)
				{
					minDist = dist;
					targetTile = actionTile;
				}
			}

			if (targetTile != null)
			{
				this.objectUnit.Direction = targetTile.GetDirection(tile);
			}

			// Registered even when no target was found and the direction was left unchanged.
			Combat.ActionResolver.RegisterResultEvent(new SimpleTurnUnitEvent(this.objectUnit));
		}
	}
	
}
