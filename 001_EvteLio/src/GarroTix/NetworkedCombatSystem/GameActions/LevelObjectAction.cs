/*
 * Lets a unit use a level object, such as a door, for a fixed cost of one AP. Execute checks that
 * the unit can act, has the AP and that the object id resolves, then hands off to the static
 * Perform. Perform calls the object's Use, deducts AP, registers an ObjectUsedEvent and notifies
 * SHModel, and AfterUsed then runs overwatch checks. Perform takes the unit and object directly
 * plus a duringMovement flag, so it does not depend on the action's stored ids.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class LevelObjectAction : BaseAction, IAction
    {
        protected int unitId = -1;
        protected int objectId = -1;

        protected LevelObjectAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public LevelObjectAction(GameUnit unit, LevelObject obj)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            objectId = obj.Id;
        }

        public static readonly int APCost = 1;

        public override GameUnit Unit
        {
            get
            {
                return SHModel.Instance.GetUnit(unitId);
            }
        }

        public SHUnit SHUnit
        {
            get
            {
                return Unit as SHUnit;
            }
        }

        public LevelObject UsedObject
        {
            get
            {
                return Combat.Model.GetLevelObject(objectId);
            }
        }

        /// <summary>
        /// Checks overwatch fire after use. A door that is still closed after Use checks attacks on
        /// itself. A Faction2 unit other than a Blip also checks attacks on itself, passing true.
        /// The resulting attack list is not read here.
        /// </summary>
        void AfterUsed(GameUnit unit, LevelObject obj)
        {
            SHUnit shunit = unit as SHUnit;
            SHDoor door = obj as SHDoor;
            if (door != null && !door.Opened)
            {
                door.CheckOverwatchAttacksOnMe();
            }
            if (shunit != null && shunit.Faction == UnitFaction.Faction2 && shunit.ClassID != UnitClassID.Blip)
            {
                System.Collections.Generic.List<AttackEvent> attacksList;
                shunit.CheckOverwatchAttacksOnMe(true, out attacksList);
            }
        }

        public override void Execute()
        {
            SHUnit unit = SHUnit;
            if (!unit.CanGo())
            {
                Debug.LogError("LevelObjectAction: unit cannot go !");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            // APCost is 1, so a unit with 0 AP is rejected here before the object is looked up.
            int cost = APCost;
            if (cost > unit.AP)
            {
                Debug.LogError("No enough AP");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            LevelObject obj = UsedObject;
            if (obj == null)
            {
                Debug.LogError("Object parameter is null");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            bool involuntaryRevealingHappened;
            LevelObjectAction.Perform(unit, obj, false, out involuntaryRevealingHappened);

            AfterUsed(unit, obj);
        }

        public static void Perform(SHUnit unit, LevelObject obj, bool duringMovement, out bool involuntaryRevealingHappened)
        {
            involuntaryRevealingHappened = false;
            // AP is only removed after Use reports success; on failure the illegal event is
            // registered and the out flag stays false.
            bool success = obj.Use(unit);
            if (!success)
            {
                Debug.LogError("Object usage was impossible: " + obj.Id + " " + obj);
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }
            unit.RemoveAP(APCost);
            Combat.ActionResolver.RegisterResultEvent(new ObjectUsedEvent(unit, obj, duringMovement));

            SHDoor door = obj as SHDoor;
            // Revealing is checked only for a door that ends up open, after the used event is
            // already registered.
            if (door != null && door.Opened)
            {
                involuntaryRevealingHappened = SHModel.Instance.CheckInvoluntaryRevealing();
            }

            SHModel.Instance.OnLevelObjectUsed(unit, obj);
        }

        public override bool IsUndoable()
        {
            return true;
        }
    }
}
