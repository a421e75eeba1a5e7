/*
 * Moves the overview camera in response to camera-event messages rather than player input. It
 * subscribes itself when constructed. One pair of message types brackets a temporary zoom-in: the
 * first saves the zoom, and the second recentres on the current unit and restores that zoom. All
 * other events pan toward the event's positions, subject to the game-type and turn checks.
 */
using UnityEngine;
using GarroTix.Core;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

public class OverviewCameraHandler : IMessageSubscriber {
	
	OverviewCamera overviewCam;
	
	private bool started = false;
	private float oldZoom;

	//note that this is not a MonoBehaviour, therefore it's not attached to any GameObject
	public OverviewCameraHandler(OverviewCamera aCamera) {
		overviewCam = aCamera;
		InitSubscriptions();
	}
		
	public void OnMessage(string queueName, Message message) {
		// Type 6 opens the bracket; the started flag ignores repeats until type 7 closes it, so
		// oldZoom keeps the zoom from before the first one.
		if (message.MessageType == 6) {
			if (started)
				return;
			started = true;
			oldZoom = overviewCam.CurrentZoomDist;
			// Only ever zooms in. Example: from 0.75 it eases toward 0.25, though with maxZoom at
			// 0.5 CurrentZoomDist stops at 0.5.
			if (oldZoom > overviewCam.MinAutoPanZoom) {
				overviewCam.ZoomTo(overviewCam.MinAutoPanZoom, false);
			}
			
		} else if (message.MessageType == 7) {
			// A closing message with no open bracket is ignored.
			if (!started)
				return;
			started = false;
			var currentUnit = SHTurnController.Instance.GetCurrentUnit();
			// Recentres on the unit whose turn it is, when it has a view, while easing back to the
			// saved zoom.
			if (currentUnit != null && currentUnit.View != null)
				overviewCam.PanTo(currentUnit.View.transform.position, false);
			overviewCam.ZoomTo(oldZoom, false);
		} else {
			// Other subscribed types must carry a CameraEvent with a unit; otherwise it logs an
			// error and does nothing.
			var camEvent = (CameraEvent) message.MessageObject;
			if (camEvent == null || camEvent.Unit == null) {
				Debug.LogError ("No no no nooooooo!");
				return;				
			}
			
			//don't pan in P2P games or during our own player's phase
			if (SHModel.Instance.CurrentGameType == GameType.P2P || SHTurnController.Instance.GetCurrentPlayer().BelongsToMe())
				return;
			
			// With no source position there is no pan, and a target alone is ignored. With both,
			// the camera aims at their midpoint.
			if (camEvent.SourcePosition.HasValue)
			{
				if (camEvent.TargetPosition.HasValue)
					overviewCam.PanTo(camEvent.SourcePosition.Value, camEvent.TargetPosition.Value, false);
				else 
					overviewCam.PanTo(camEvent.SourcePosition.Value, false);
			}
		}
	}	
	
	private void InitSubscriptions()
	{
		List<int> messages = new List<int>();
		messages.Add((int)CameraEventMessages.Jam);
		messages.Add((int)CameraEventMessages.Kill);
		messages.Add((int)CameraEventMessages.Move);
		messages.Add((int)CameraEventMessages.Reveal);
		messages.Add((int)CameraEventMessages.PlaceUnit);
		messages.Add((int)CameraEventMessages.AutoPanStart);
		messages.Add((int)CameraEventMessages.AutoPanStop);
		MessageBroker.Instance.AddSubscriber(CameraEventQueues.Default, this, messages);
	}
}
