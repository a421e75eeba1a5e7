/*
 * Toggles the active camera on each click: strategic switches to overview, and any other camera
 * type switches to strategic.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI {
	public class StrategicViewPanel : MonoBehaviour {
		/// <summary>
		/// Toggle button clicked
		/// </summary>
		/// <param name="sender">Sender.</param>
		void OnButtonClicked(MonoBehaviour sender) {
			if (CameraManager.Instance.GetActiveCameraType() == CameraType.STRATEGIC) {
				CameraManager.Instance.SetActiveCamera(CameraType.OVERVIEW);
			} else {
				CameraManager.Instance.SetActiveCamera(CameraType.STRATEGIC);
			}
		}
	}
}
