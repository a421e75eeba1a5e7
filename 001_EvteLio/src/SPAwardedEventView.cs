/*
 * Handles its event by posting the finished message on the default combat view queue at once, with
 * no visual step.
 */
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using GarroTix.Core;

public class SPAwardedEventView : EventView {
	
	public override void HandleEvent( IAction action, IResultEvent e ) {		
		MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, e);
	}
}
