using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A door on a tile. Closed and intact it blocks movement and sight; it opens and closes by
	/// use unless it is crashed, sealed or jammed (by a script or by fire next to it).
	/// </summary>
	[Serializable]
	public class SHDoor : LevelObject, ISerializable
	{
		private bool opened;
		private bool crashed;
		private bool sealedDoor;
		private bool jammed;
		private bool flameJammed;
		private bool attackMarinesAllowed = true;
		private bool attackTyranidsAllowed = true;

		protected SHDoor(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public SHDoor(bool opened, bool crashed, bool sealedDoor, bool jammed, bool attackMarinesAllowed, bool attackTyranidsAllowed)
		{
			this.opened = opened;
			this.crashed = crashed;
			this.sealedDoor = sealedDoor;
			this.jammed = jammed;
			this.attackMarinesAllowed = attackMarinesAllowed;
			this.attackTyranidsAllowed = attackTyranidsAllowed;
			UpdateBlocks();
		}

		public override bool IsDoor
		{
			get { return true; }
		}

		public new SHTileModel Tile
		{
			get { return base.Tile as SHTileModel; }
		}

		public bool Opened
		{
			get { return opened; }
			set
			{
				opened = value;
				UpdateBlocks();
				// Sight through the door's tile changes for every unit.
				Singleton<PS3.AISharedData>.Instance.FlagAsOutdatedLoSAll();
			}
		}

		public bool Crashed
		{
			get { return crashed; }
		}

		public bool Sealed
		{
			get { return sealedDoor; }
			set { sealedDoor = value; }
		}

		public bool Jammed
		{
			get { return jammed || flameJammed; }
			set { jammed = value; }
		}

		/// <summary>
		/// False makes the door a wall section the marines cannot attack.
		/// </summary>
		public bool AttackMarinesAllowed
		{
			get { return attackMarinesAllowed; }
		}

		public bool CanOpenClose()
		{
			return !crashed && !sealedDoor && !Jammed;
		}

		/// <summary>
		/// Opens a closed door or closes an open one; a door with a unit in it cannot close.
		/// </summary>
		public override bool Use(GameUnit unit)
		{
			if (!CanOpenClose())
			{
				return false;
			}

			if (opened && Tile != null && !Tile.IsEmpty())
			{
				return false;
			}

			Opened = !opened;
			return true;
		}

		/// <summary>
		/// Only a closed, intact door can be attacked, by a weapon, and by a side the door allows.
		/// </summary>
		public bool CanBeAttacked(SHUnit unit, SHWeapon weapon)
		{
			if (opened || crashed || weapon == null)
			{
				return false;
			}

			if (unit.Faction == UnitFaction.Faction1)
			{
				return attackMarinesAllowed;
			}

			return attackTyranidsAllowed;
		}

		/// <summary>
		/// Breaks the door for good; it then blocks nothing. A crashed door cannot break again.
		/// </summary>
		public bool Destroy(SHUnit unit, SHWeapon weapon)
		{
			if (crashed)
			{
				return false;
			}

			crashed = true;
			UpdateBlocks();
			return true;
		}

		public void JamFlame()
		{
			flameJammed = true;
		}

		public void UnjamFlame()
		{
			flameJammed = false;
		}

		/// <summary>
		/// The sustained fire target of the current unit's ranged weapon.
		/// </summary>
		public bool IsSustainedByCurrentUnit()
		{
			SHUnit unit = Combat.TurnController.GetCurrentUnit() as SHUnit;
			if (unit == null)
			{
				return false;
			}

			SHWeapon weapon = unit.GetRangeWeapon();
			return weapon != null && weapon.SustainedFireObject == this;
		}

		/// <summary>
		/// A door closed in the Genestealers' turn draws the fire of the marines that watch its tile.
		/// </summary>
		public bool CheckOverwatchAttacksOnMe()
		{
			if (Combat.TurnController.GetCurrentPlayer().Faction == UnitFaction.Faction1 || !attackMarinesAllowed)
			{
				return false;
			}

			bool attackCameIn = false;
			List<GameUnit> allUnits = new List<GameUnit>(SHModel.Instance.Units);
			foreach (SHUnit unit in allUnits)
			{
				if (unit.ObjectUnit || unit.Faction != UnitFaction.Faction1 || unit.IsDead() || unit.IsFree())
				{
					continue;
				}

				if (!unit.OverwatchMode || unit.GuardMode)
				{
					continue;
				}

				SHWeapon weapon = unit.GetOverwatchWeapon();
				if (opened || crashed || !weapon.CanDoOverwatchAttack(this))
				{
					continue;
				}

				Game.Model.Actions.ActivateItemAction.ProcessOverwatchAttack(unit, this, true);
				attackCameIn = true;
			}

			return attackCameIn;
		}

		private void UpdateBlocks()
		{
			BlockMovement = !opened && !crashed;
			BlockLOS = !opened && !crashed;
			if (Tile != null)
			{
				Tile.RecalculateObjectBlocks();
			}
		}
	}
}
