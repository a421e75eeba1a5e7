using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Combat unit with AP, life, facing, faction and an item container; a unit with life at or
	/// below 0 counts as dead.
	/// </summary>
	[Serializable]
    public class GameUnit : IUnit, IContainerHolder, ISerializable
	{
    	#region Defaults

		public GameUnit()
		{
		}

		protected GameUnit(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Deserialize(this, info, context);
		}

		public GameUnit(string unitClass)
		{
			// Only this constructor makes a container; the parameterless one leaves it null.
			container = new ObjectContainer();
			container.Assign(this);
			this.unitClass = unitClass;
		}
	
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Serialize(this, info, context);
		}

		#endregion

		#region	Settings
		public virtual int MaxAP { get { return 10; } }

		/// <summary>
		/// Unit max health
		/// </summary>
		public virtual int MaxHealth { get { return 80; } }

		/// <summary>
		/// Unit initiative
		/// </summary>
		public virtual int Initiative { get { return 2; } }

		#endregion

		#region Getters/Setters

		public int SafeTileId
		{
			get
			{
				// A dead unit is removed from its tile, so oldTileId keeps where it last stood.
				if (IsDead())
				{
					return oldTileId;
				}
				else
				{
					return tileId;
				}
			}
		}

		public TileModel SafeTile
		{
			get
			{
				int tileId = SafeTileId;
				if (tileId == -1)
				{
					return null;
				}

				return GameModel.Instance.GetTile(tileId);
			}
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public int Life
		{
			get { return life; }
			set { life = value; }
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public bool Skipped
		{
			get { return skipped; }
		}

		public virtual bool ObjectUnit
		{
			get { return false; }
		}

		public UnitFaction Faction
		{
			get { return faction; }
			set { faction = value; }
		}

		public UnitControllerType Controller
		{
			get { return controller; }
			set 
			{ 
				controller = value;
				// No controller (object units) marks the unit skipped; any other controller clears it.
				if (value == UnitControllerType.None)
				{
					skipped = true;
				}
				else
				{
					skipped = false;
				}
			}
		}

		public virtual int AP
		{
			get { return ap; }
		}

		public virtual void RemoveAP(int val)
		{
			if (IsDead())
			{
				UnityEngine.Debug.LogError("Attempt to change AP on dead unit ! " + Dump());
				return;
			}

			if (val < 0)
			{
				UnityEngine.Debug.LogError("Cannot remove negative AP value !");
				return;
			}

			if (val == 0)
			{
				return;
			}

			// Clamped so AP never goes below 0: removing 7 from 4 leaves 0.
			if (val > ap)
			{
				val = ap;
			}

			ap -= val;
			// Called after every real removal, so a unit reaching 0 AP queues its turn end.
			Combat.TurnController.UnitRemoveAPQueued(this);
		}

		/// <summary>
		/// Gets unit Player instance
		/// </summary>
		public Player OwnerPlayer
		{
			get
			{
				return Combat.PlayerManager.GetPlayerById(playerId);
			}
		}

		/// <summary>
		/// Gets/sets Player instance
		/// </summary>
		public int OwnerId
		{
			get { return playerId; }
			set { playerId = value; }
		}

		public string IdleAnimation
		{
			get { return idleAnimation; }
			set { idleAnimation = value; }
		}

		public string Prefab
		{
			get { return prefab; }
			set { prefab = value; }
		}

		public List<string> Prefabs
		{
			get { return prefabs; }
			set { prefabs = value; }
		}

		public ObjectContainer Container
		{
			get { return container; }
		}

		/// <summary>
		/// Direction of unit's view (4-axis)
		/// </summary>
		public UnitDirections Direction
		{
			get { return (UnitDirections)direction; }
			set 
			{ 
				direction = (int)value;
				// Setting Direction also overwrites any free Angle.
				angle = TileModel.GetDirectionAngle(value);
			}
		}

		/// <summary>
		/// Angle of unit's view (free axis)
		/// </summary>
		public double Angle
		{
			get { return angle; }
			set { angle = value; }
		}

		public string Class
		{
			get { return unitClass; }
		}

		public bool Active
		{
			get { return active; }
			set { active = value; }
		}

		#endregion

		#region Public Logic

		/// <summary>
		/// Turns unit in left direction
		/// </summary>
		public void TurnLeft()
		{
			Direction = TileModel.TurnLeft(Direction);
		}

		/// <summary>
		/// Turns unit in right direction
		/// </summary>
		public void TurnRight()
		{
			Direction = TileModel.TurnRight(Direction);
		}

		/// <summary>
		/// Turns unit to the opposite side (turn 180 degree)
		/// </summary>
		public void Turn180()
		{
			Direction = TileModel.Turn180(Direction);
		}

		/// <summary>
		/// override to be notified when unit moves to new tile
		/// </summary>
		/// <param name="tileId"></param>
		public virtual void SetTileIdCallback(int tileId) { }

		/// <summary>
		/// Sets unit new tile id
		/// </summary>
		/// <param name="tileId"></param>
		public void SetTileId(int tileId)
		{
			SetTileIdCallback(tileId);
			// -1 means off the board, and is not stored as the old tile so SafeTileId still finds
			// the last real one.
			if (tileId != -1)
			{
				oldTileId = tileId;
			}
			this.tileId = tileId;
		}

		public void SetOldTileId(int tileId)
		{
			oldTileId = tileId;
		}

		/// <summary>
		/// Checks if this unit is enemy for required one.
		/// Example:
		///  unit(player #1, UnitFaction.Faction1).IsEnemy(unit(player #2, UnitFaction1))
		///  IsEnemy == FALSE;
		///  
		///  unit(player #1, UnitFaction.Faction1).IsEnemy(unit(player #3, UnitFaction2))
		///  IsEnemy == TRUE;
		/// </summary>
		public bool IsEnemy(GameUnit unit)
		{
			// Only factions count, not owning players; two None units are not enemies.
			return faction != unit.faction;
		}

		public PlayerRelation GetUnitRelation()
		{
			return OwnerPlayer.GetRelation();
		}

		#endregion

		#region Static Logic

		/// <summary>
		/// Returns random direction for unit's view
		/// </summary>
		public static UnitDirections RandomDirection
		{
			get
			{
				// Upper bound is exclusive, so values 0 to 3.
				return (UnitDirections)Combat.Random.Next(0, 4);
			}
		}

		/// <summary>
		/// Converts dir8 value to dir value (8 cells to 1)
		/// </summary>
		public static UnitDirections Dir8ToDir(UnitDirections8 dir8)
		{
			int dir = (int)dir8;
			// Values 0 to 4 share meaning in both enums and are cast directly; 5 to 8 fold to a
			// four-axis direction.
			if (dir < 5) // 0,1,2,3,4
			{
				return (UnitDirections)dir8;
			}
			else if (dir == 5)
			{
				return UnitDirections.South;
			}
			else if (dir == 6)
			{
				return UnitDirections.East;
			}
			else if (dir == 7)
			{
				return UnitDirections.North;
			}
			else if (dir == 8)
			{
				return UnitDirections.West;
			}

			// default direction
			return UnitDirections.None;
		}

		/// <summary>
		/// Converts dir value to dir8 value (1 cell to 8)
		/// </summary>
		public static UnitDirections8 DirToDir8(UnitDirections dir)
		{
			// Plain cast, valid because the first values match in both enums.
			return (UnitDirections8)dir;
		}

		#endregion

		#region Optimized Logic

		/// <summary>
		/// Returns life percent amount (0.0-1.0)
		/// </summary>
		public float GetLifeAmount()
		{
			return GetLifeAmount(life);
		}

		public float GetLifeAmount(int customLife)
		{
			// With MaxHealth 80 and life 60 this is 0.75; a hit below 0 gives a negative result.
			return Convert.ToSingle(customLife) / (float)MaxHealth;
		}

		public float GetAPAmount()
		{
			// With 10 MaxAP and 4 AP left this is 0.4.
			return (float)AP / Convert.ToSingle(MaxAP);
		}

		/// <summary>
		/// TRUE if unit wounded (is not healthy)
		/// </summary>
		public bool IsWounded()
		{
			return life < MaxHealth;
		}

		#endregion

		#region Action processing

		/// <summary>
		/// Automatically detect unit death state, calls special logic if required
		/// </summary>
		/// <returns></returns>
		public bool ProcessDeath()
		{
			return ProcessDeath(true);
		}

		public virtual bool ProcessDeath(bool finishTurn)
		{
			if (IsDead())
			{
				TileModel unitTile = SafeTile;
				if (unitTile != null)
				{
					unitTile.RemoveUnit(this);
				}

				// Only the acting unit queues a turn end; others just leave their tile.
				if (this == Combat.TurnController.GetCurrentUnit() && finishTurn)
				{
					SetAP(0);
					Combat.TurnController.FinishUnitTurnQueued();
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines if unit can go now
		/// </summary>
		/// <returns></returns>
		public bool CanGo()
		{
			return Combat.TurnController.UnitCanGo(this);
		}

		/// <summary>
		/// Determines direction in witch this unit is (enemy or not)
		/// </summary>
		public UnitDirections GetDirection(TileModel tile)
		{
			TileModel st = SafeTile;
			// Throws when the unit has no tile; falls back to the facing when the tile gives no
			// direction.
			UnitDirections dir = st.GetDirection(tile);
			return dir == UnitDirections.None ? Direction : dir;
		}

		/// <summary>
		/// Determines direction in witch this unit is (enemy or not)
		/// </summary>
		public UnitDirections8 GetDirection8(TileModel tile)
		{
			TileModel st = SafeTile;
			UnitDirections8 dir = st.GetDirection8(tile);
			return dir == UnitDirections8.None ? DirToDir8(Direction) : dir;
		}

		public UnitFaction GetEnemyFaction()
		{
			if (faction == UnitFaction.Faction1)
			{
				return UnitFaction.Faction2;
			}

			if (faction == UnitFaction.Faction2)
			{
				return UnitFaction.Faction1;
			}

			return UnitFaction.None;
		}

		public ObjectContainer CloneContainer()
		{
			ObjectContainer result = container.Clone();
			result.Assign(this);
			return result;
		}

		public void LoadContainer(ObjectContainer cont)
		{
			container = cont.Clone();
			container.Assign(this);
		}

		#endregion		

		#region Misc Logic			
	
    	/// <summary>
    	/// For debug purposes
    	/// </summary>
    	public string Dump()
		{
			string description = string.Format("Id: {0}; Class: {1}; Name: {2}; Tile: {3}; IsDead: {4}; Life: {5}; SafeTileId: {6}", new object[] { Id, Class, Name, tileId, IsDead(), life, SafeTileId });
			return description;
		}

		#endregion

		#region Actionable Logic

		/// <summary>
		/// Unit could randomize its prefab if neccessary by overriding this method.
		/// </summary>
		public virtual void RandomizePrefab() { }

		/// <summary>
		/// Determines if unit is ready to be killed (death condition)
		/// </summary>
		/// <returns></returns>
		public bool IsDead()
		{
			return life <= 0;
		}

		/// <summary>
		/// determines if unit is free to be placed in free space
		/// </summary>
		/// <returns></returns>
		public bool IsFree()
		{
			return tileId == -1;
		}

		/// <summary>
		/// Kills unit with immediate action
		/// </summary>
		public void KillUnit()
		{
			life = 0;
		}

		/// <summary>
		/// System action to set AP not calling queueing mechanism
		/// </summary>		
		public void SetAP(int ap)
		{
			// Bypasses the AP queue, so no turn end is queued from here.
			this.ap = ap;
		}

		/// <summary>
		/// Resets the AP on this unit.
		/// Call only with explicit logic !
		/// </summary>
		public void ResetAP(bool nextTurn)
		{
			ap = MaxAP;
			OnAPReset(nextTurn);
		}

		/// <summary>
		/// Automatically called when new game is created
		/// </summary>
		public virtual void Init()
		{
			life = MaxHealth;
		}

		/// <summary>
		/// Called when new turn has started and unit AP is reset
		/// </summary>
		/// <param name="nextTurn">TRUE, if it is a next turn and not the first one (game start)</param>
		public virtual void OnAPReset(bool nextTurn) { }

		/// <summary>
		/// Called when unit turn has started
		/// </summary>
		public virtual void OnTurnStarted() { }

		/// <summary>
		/// By default removes required amount of life points from this unit
		/// </summary>
		/// <param name="hp"></param>
		/// <param name="attacker"></param>
		public virtual int Hit(int hp, GameUnit attacker)
		{
			int realHp = hp;

			// No lower bound, so life may go negative; a negative hp heals.
			life -= realHp;

			return realHp;
		}

		/// <summary>
		/// By default adds required amount of life points to this unit
		/// </summary>
		/// <param name="hp"></param>
		/// <param name="healer"></param>
		public virtual int Heal(int hp, GameUnit healer)
		{
			int healHp = 0;
			if (!IsDead())
			{
				// Capped at the missing life: 70 of 80 life and 25 heal adds 10. Dead units get
				// nothing.
				healHp = Math.Min(MaxHealth - life, hp);
				life += healHp;
			}
			return healHp;
		}

		/// <summary>
		/// Determines if unit invisible for pathfinding
		/// </summary>
		public virtual bool IsInvisibleForPath()
		{
			return false;
		}

		#endregion

		#region Fields

		protected int life;

		protected int ap;

		protected int direction;

		protected double angle;

		protected bool skipped;

		protected UnitControllerType controller;

		protected UnitFaction faction;

		protected ObjectContainer container;

		/// <summary>
		/// Prefabs and idle animation are not saved and are null or empty after load.
		/// </summary>
		[NonSerialized]
		protected List<string> prefabs;

		protected int id = -1;

		protected string name = string.Empty;

		protected int playerId = -1;

		protected int tileId = -1;

		protected int oldTileId = -1;

		protected bool active = true;

		protected string unitClass = string.Empty;

		protected string prefab = string.Empty;

		[NonSerialized]
		protected string idleAnimation = string.Empty;

		#endregion
	}
}
