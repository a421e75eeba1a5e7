/*
 * Handles a unit selection event. Faction2 selections finish at once. Others go through a
 * coroutine that may first wait for a pending move sync view, then select the unit and switch the
 * camera, and finally post the finished message.
 */
using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;

public class UnitSelectedEventView : EventView {
	public override void HandleEvent(IAction action, IResultEvent e) {		
		UnitSelectedEvent usEvent = e as UnitSelectedEvent;
        
		if (usEvent.Unit.Faction == UnitFaction.Faction2) {
			MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, usEvent);
			return;
		}
        EventManager.Instance.StartCoroutine(Process(usEvent));
	}
	
	private IEnumerator Process(UnitSelectedEvent evt) {
        // An automatic selection of a non-free, player-controlled unit waits, one frame at a time,
        // until the event manager no longer returns a MoveOKEventView sync view.
        if (!evt.Manually && evt.Unit.Controller == UnitControllerType.Player && !evt.Unit.IsFree()) {
            while (true) {
                MoveOKEventView view = EventManager.Instance.GetSyncView<MoveOKEventView>();
                if (view == null) {
                    break;
                }
                yield return 1;
            }
        }

        // A manual selection of a non-free unit selects it and waits one frame. Then, if the
        // strategic camera is active, it switches to the overview camera and pans to the unit's
        // tile.
        if (evt.Manually) {
            if (!evt.Unit.IsFree()) {
                ViewManager.Instance.SelectUnit(evt.Unit);
                yield return 1;
            }
            if (CameraManager.Instance.GetActiveCameraType() == CameraType.STRATEGIC) {
                CameraManager.Instance.SetActiveCamera(CameraType.OVERVIEW);
                CameraManager.Instance.OverviewCamera.PanTo(GameManager.Instance.Grid.GetTile(evt.Unit.SafeTileId).GetObjectPosition(), false);
            }
        }

		MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, evt);
        yield break;
	}
}
