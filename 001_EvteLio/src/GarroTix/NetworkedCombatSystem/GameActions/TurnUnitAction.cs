using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Turns the unit on its tile. The AP is paid by the unit's turn rules (RemoveAPForTurn), and
    /// enemies on overwatch may fire at the turning unit.
    /// </summary>
    [Serializable]
    public class TurnUnitAction : BaseAction
    {
        protected int unitId = -1;
        protected TurnType turnType;

        protected TurnUnitAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public TurnUnitAction(SHUnit unit, TurnType turnType)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            this.turnType = turnType;
        }

        /// <summary>
        /// Makes the view play the turn in order with the other events, not by the unit's own
        /// move handler.
        /// </summary>
        public bool ForceSync { get; set; }

        /// <summary>
        /// True when the turn was performed as an action of its own, not nested in another one.
        /// </summary>
        public bool Direct
        {
            get { return !nestedMode; }
        }

        public override GameUnit Unit
        {
            get { return GameModel.Instance.GetUnit(unitId); }
        }

        public override void Execute()
        {
            SHUnit unit = Unit as SHUnit;
            if (turnType == TurnType.None || unit.AP <= 0 && !unit.HasFreeTurn)
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            PerformTurn(unit, turnType, true, true, false);
        }

        /// <summary>
        /// The turn that brings a unit facing from to face to.
        /// </summary>
        public static TurnType GetTurnType(UnitDirections from, UnitDirections to)
        {
            if (from == to || to == UnitDirections.None)
            {
                return TurnType.None;
            }
            if (TileModel.TurnLeft(from) == to)
            {
                return TurnType.Left;
            }
            if (TileModel.TurnRight(from) == to)
            {
                return TurnType.Right;
            }
            return TurnType.Turn180;
        }

        /// <summary>
        /// Turns the unit. removeAP pays the turn; checkOverwatch lets enemies on overwatch fire
        /// at the unit; silent leaves the turn to be shown by another event (no TurnUnitEvent).
        /// </summary>
        public static void PerformTurn(SHUnit unit, TurnType turnType, bool removeAP, bool checkOverwatch, bool silent)
        {
            if (turnType == TurnType.None)
            {
                return;
            }

            UnitDirections before = unit.Direction;
            if (removeAP)
            {
                unit.RemoveAPForTurn(turnType, false);
            }
            unit.Direction = SHTileModel.Turn(turnType, before);
            Singleton<PS3.AISharedData>.Instance.FlagAsOutdatedLoS(unit);

            if (!silent)
            {
                Combat.ActionResolver.RegisterResultEvent(new TurnUnitEvent(unit, turnType, before));
            }

            if (checkOverwatch)
            {
                List<AttackEvent> overwatchEvents;
                unit.CheckOverwatchAttacksOnMe(true, out overwatchEvents);
            }
        }
    }
}
