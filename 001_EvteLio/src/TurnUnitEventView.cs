/*
 * Plays a unit turn event either through the unit's move handler or through a coroutine that
 * rotates the unit step by step. The handler path is taken only when no attack events are queued,
 * the action is a direct turn that does not force sync, and the game is in GamePhase. On that
 * path, Faction1 units go to the soldier move handler and others to the GS move handler, and this
 * class posts no finished message. Otherwise, Process rejects free living units and blips with an
 * error, runs TurnCoroutine from the event's starting direction, and then posts the finished
 * message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.GameActions;

public class TurnUnitEventView : EventView {
    /// <summary>
    /// Holds the last handled action cast to a turn action. It is null when the action is not a
    /// turn action, which forces the coroutine path.
    /// </summary>
    private TurnUnitAction turnAction = null;

	public override void HandleEvent(IAction action, IResultEvent e) {
        turnAction = action as TurnUnitAction;
        TurnUnitEvent turnUnitEvent = e as TurnUnitEvent;

        UnitManager um = UnitManager.GetInstance(turnUnitEvent.Unit as SHUnit);

        bool syncView = !EventManager.Instance.HasAttackEvents();
        if (syncView && turnAction != null && !turnAction.ForceSync && turnAction.Direct 
                && SHModel.Instance.IsPhase<GarroTix.NetworkedCombatSystem.Model.Phases.GamePhase>()) {
            if (turnUnitEvent.Unit.Faction == UnitFaction.Faction1) {
                SoldierMoveHandler soldierMoveHandler = um.SoldierMove;
                soldierMoveHandler.TerminatorTurn(turnAction, turnUnitEvent);
            } else {
                GSMoveHandler gsMoveHandler = um.GSMove;
                gsMoveHandler.GSTurn(turnUnitEvent);
            }
            return;    
        }

        EventManager.Instance.StartCoroutine(Process(turnUnitEvent, um));
	}

    private IEnumerator Process(TurnUnitEvent evt, UnitManager um) {
        int cid = CoroutineAnalyzer.RegisterCoroutineStart("TurnUnitEventView::Process()");
        SHUnit unit = evt.Unit as SHUnit;
        // A free unit that is alive, or any blip, is logged and finished at once so that the event
        // queue still advances.
        if ((unit.IsFree() && !unit.IsDead()) || unit.ClassID == UnitClassID.Blip) {
            Debug.LogError("Trying to play turn on free unit or blip: " + unit.Dump() + " " + evt.TurnType);
            MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
            yield break;
        }

        TurnType turnType = evt.TurnType;

        yield return EventManager.Instance.StartCoroutine(TurnCoroutine(um, turnType, evt.DirectionBefore));

        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
    }

    /// <summary>
    /// Static: it needs only a unit manager, a turn type and a start direction, and it ends after
    /// the last step's rotation finishes.
    /// </summary>
    public static IEnumerator TurnCoroutine(UnitManager um, TurnType turnType, UnitDirections startDirection) {
        int cid = CoroutineAnalyzer.RegisterCoroutineStart("TurnUnitEventView::TurnCoroutine()");

        int turnsCount = 1;
        TurnType finalTurnType = turnType;
        // A controllable unit shows a 180 degree turn as two quarter turns in one randomly
        // picked direction; every other unit or turn type takes a single step.
        if (um.Unit.Faction == UnitFaction.Faction1 && turnType == TurnType.Turn180) {
            int turnRnd = GarroTix.NetworkedCombatSystem.Combat.Random.Next(2);
            finalTurnType = turnRnd == 0 ? TurnType.Left : TurnType.Right;
            turnsCount = 2;
        }

        UnitDirections direction = startDirection;

        // Each step derives the next facing from the previous one and waits for the unit's own
        // turn coroutine. A Faction1 Turn180 picked as Right therefore makes two successive Right
        // steps.
        for (int i = 0; i < turnsCount; i++) {
            direction = SHTileModel.Turn(finalTurnType, direction);
            yield return um.StartCoroutine(um.TurnCoroutine(finalTurnType, direction));
        }
    }
}
