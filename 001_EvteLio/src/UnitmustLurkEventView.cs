/*
 * Finishes its event immediately by posting the finished message on the default combat view queue,
 * with no visual step.
 */
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using GarroTix.Core;

public class UnitmustLurkEventView : EventView {
	public override void HandleEvent(IAction action, IResultEvent e) {		
		MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, e);
	}
}
