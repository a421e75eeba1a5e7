/*
 * Wraps the use of a unit's item on a target tile as a serializable, undoable action that stores
 * only ids for the unit, tile and item and resolves them through the model singletons when it
 * executes. Execute asks the item to activate with the overwatch and auto-fire flags. It then
 * either registers the returned attack events with the action resolver or keeps them in
 * SavedEvents when sendEvents is false. The static ProcessOverwatchAttack and ProcessFreeShot
 * helpers build such an action for a reaction shot, set the mode flag and sendEvents before
 * calling ExecuteNested, and read SavedEvents afterwards. The flags therefore must be set before
 * execution.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Model.Actions
{
	/// <summary>
	/// Activates unit item
	/// </summary>
	[Serializable()]
	public class ActivateItemAction : BaseAction, IAction, ISerializable
	{
		/// <summary>
		/// Only ids are kept, so the action holds no live object references, and the base receives
		/// the owner id of the unit; sendEvents starts true, so a normal activation registers its
		/// events directly.
		/// </summary>
		public ActivateItemAction(SHUnit unit, SHTileModel targetTile, SHUnitItem unitItem) : base(unit.OwnerId)
		{
			this.unitId = unit.Id;
			this.targetTileId = targetTile.Id;
			this.unitItemId = unitItem.Id;

			this.sendEvents = true;
        }

        /// <summary>
        /// Deserialization constructor that adds nothing beyond the base constructor.
        /// </summary>
        protected ActivateItemAction(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public List<AttackEvent> SavedEvents { get { return this.savedEvents; } private set { this.savedEvents = value; } }
		
		/// <summary>
		/// Passed to the item's Activate as the first element of its parameter array;
		/// ProcessOverwatchAttack sets it to true.
		/// </summary>
		protected bool overwatchMode;
        /// <summary>
        /// Passed as the second element of that parameter array; ProcessFreeShot sets it to true.
        /// </summary>
        protected bool autoFireMode;

        /// <summary>
        /// Kept out of serialization; it holds events only after Execute ran with sendEvents false
        /// and the item returned a list of attack events.
        /// </summary>
        [NonSerialized]
		List<AttackEvent> savedEvents;
		
		/// <summary>
		/// Processes overwatch attack right here / right now. 
		/// </summary>
		/// <param name="unit">Attacker unit.</param>
		/// <param name="enemy">Enemy</param>
		/// <param name="sendEvents">If set to <c>false</c> result attack animation events will be returned as List</param>
		/// <returns>List<AttackEvent> if not sendEvents. It is NOT expected that the list will contain more than 1 items.</returns>                                     
		public static List<AttackEvent> ProcessOverwatchAttack(SHUnit unit, object target, bool sendEvents)
		{
			// The target is either a unit or a door; the tile comes from the unit's SafeTile or
			// from the door's Tile.
			SHUnit enemy = target as SHUnit;
			SHDoor door = target as SHDoor;

			SHTileModel targetTile = enemy != null? enemy.SafeTile : door.Tile;
			
			SHWeapon overwatchWeapon = unit.GetOverwatchWeapon(); // <- will consume overwatching now
			
			ActivateItemAction action = new ActivateItemAction(unit, targetTile, overwatchWeapon);
            action.OverwatchMode = true;
			// With sendEvents false, Execute stores the item's events in SavedEvents instead of
			// registering them, so the caller gets them through the return value.
			action.sendEvents = sendEvents;
			action.ExecuteNested();

			if (sendEvents == false)
				return action.SavedEvents;

            // When events were registered directly, nothing is returned.
            return null;
		}

        /// <summary>
        /// Fires the unit's free-shot weapon in auto-fire mode at the target from
        /// GetFreeShotTarget. It returns null when there is no target, when events were sent, or
        /// when nothing was saved; otherwise it returns only the first saved event.
        /// </summary>
        public static AttackEvent ProcessFreeShot(SHUnit unit, bool sendEvents)
        {
            // find target to fire
            object target = GetFreeShotTarget(unit);

            if (target == null)
                return null;

            SHUnit u = target as SHUnit;
            SHDoor d = target as SHDoor;

            SHTileModel targetTile = (u != null) ? u.SafeTile : d.Tile;
            SHWeapon freeShotWeapon = unit.GetFreeShotWeapon();

            ActivateItemAction action = new ActivateItemAction(unit, targetTile, freeShotWeapon);
            action.AutoFireMode = true;
            action.sendEvents = sendEvents;
            action.ExecuteNested();

            if (sendEvents == false)
                return (action.SavedEvents != null && action.SavedEvents.Count > 0) ? action.SavedEvents[0] : null;

            return null;
        }

        /// <summary>
        /// Prefers the unit's current free-shot unit or door if its tile is among the weapon's
        /// available tiles. Only when Ammo is zero or less does it fall back to the first enemy
        /// found on a non-empty available tile. Example: with Ammo 3 and the current target out of
        /// range, the result is null.
        /// </summary>
        private static object GetFreeShotTarget(SHUnit unit)
        {
            SHWeapon freeShotWeapon = unit.GetFreeShotWeapon();

            ArrayList availTiles = freeShotWeapon.GetAvailableTiles();

            SHUnit u;
            SHDoor door;

            // marine himself is the target ?
            unit.GetCurrentFreeShotTarget(out u, out door);

            // The unit is checked before the door, so if both are in range the unit is chosen.
            if (u != null && availTiles.Contains(u.SafeTile) == true)
                return u;

            if (door != null && availTiles.Contains(door.Tile) == true)
                return door;

            // if weapon has enough ammo - do not attack remaining enemies
            if (freeShotWeapon.Ammo > 0)
                return null;

            // get first enemy unit in range
            foreach (SHTileModel tile in availTiles)
            {
                // Empty tiles are skipped before tile.Unit is read.
                if (tile.IsEmpty())
                    continue;

                if (tile.Unit.IsEnemy(unit))
                    return tile.Unit;
            }

            return null;
        }

        public bool SendEvents { get { return this.sendEvents; } }
		public bool OverwatchMode { get { return this.overwatchMode; } set { this.overwatchMode = value; } }
        public bool AutoFireMode { get { return this.autoFireMode; } set { this.autoFireMode = value; } }

		/// <summary>
		/// Unit, Target and the item are looked up by id on every access, so they follow the
		/// current model state.
		/// </summary>
		public override GameUnit Unit { get { return GameModel.Instance.GetUnit(this.unitId); } }
		public SHUnit SHUnit { get { return this.Unit as SHUnit; } }
		public SHTileModel Target { get { return SHModel.Instance.GetTile(this.targetTileId); } }
		public string UnitItemId { get { return this.unitItemId; } }

		// helper
		protected SHUnitItem GetUnitItem()
		{
			return SHUnit.GetItem(this.unitItemId);
		}

        /// <summary>
        /// Returns null both when the item is missing and when it is not an SHWeapon.
        /// </summary>
        public SHWeapon GetUnitItemAsWeapon()
        {
            SHUnitItem item = SHUnit.GetItem(this.unitItemId);

            if (item == null)
                return null;

            return item as SHWeapon;
        }
        
		public override void Execute()
		{
			SHUnit unit = this.SHUnit;
			SHTileModel target = this.Target;
			SHUnitItem unitItem = this.GetUnitItem();

			// unit item must exist
			if (unitItem == null)
			{
                Debugger.LogError("ActivateItemAction: unit item is null for unit: " + unit.Dump());
                // An illegal-action event is registered, so the resolver still receives a result
                // when nothing was activated.
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

			object data = null;
			// The flags go in as an object array in fixed order, overwatchMode then autoFireMode;
			// data receives whatever the activation produced.
			bool executed = unitItem.Activate(target, out data, new object[] { overwatchMode, autoFireMode });

			// activation failed
			if (executed == false)
				return;

			// process
			List<AttackEvent> events = data as List<AttackEvent>;
			// Output that is not a List of AttackEvent is ignored.
			if (events != null)
			{
				if (sendEvents == true)
				{
					foreach (AttackEvent attackEvent in events)
					{
						Combat.ActionResolver.RegisterResultEvent(attackEvent);
					}
				}
				else
				{
					SavedEvents = events;
				}
			}
			
			// free shot to overwatching units ?
			if (unit.HasFreeShot())
				unit.ResetFreeShot();

			// only living non-blip enemy units trigger overwatch attacks
			if((unit.IsDead() == false)&&(unit.Faction == UnitFaction.Faction2) && (unit.ClassID != UnitClassID.Blip))
			{
				// After a living Faction2 unit that is not a Blip acts, overwatch attacks on it
				// are checked with true passed in; the returned list is not used here.
				List<AttackEvent> overwatchEvents;
				unit.CheckOverwatchAttacksOnMe(true, out overwatchEvents);
			}
		}	

		public override bool IsUndoable()
		{
			return true;
		}

		// members
		protected int unitId = -1;
		protected int targetTileId = -1;
		protected string unitItemId = string.Empty;
		protected bool sendEvents = true; // <- internal state
	}


}
