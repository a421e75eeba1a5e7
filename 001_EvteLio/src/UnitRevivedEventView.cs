/*
 * Handles a revive event by putting the unit's animator back into its revived state, suppressing
 * the default idle, and posting the finished message in the same call.
 */
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;

[System.Serializable]
public class UnitRevivedEventView : EventView {
	public override void HandleEvent(IAction action, IResultEvent e) {		
		UnitRevivedEvent unitRevived = e as UnitRevivedEvent;
        SHUnit unit = unitRevived.Unit;

        UnitManager um = UnitManager.GetInstance(unit);
        // Both animator calls complete before the finished message is posted.
        um.Animator.Revive();
        um.Animator.SkipDefaultIdle();
        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, unitRevived);
	}
}
