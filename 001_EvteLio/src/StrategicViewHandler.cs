using GarroTix.Core;

/// <summary>
/// Plain class beside the strategic camera. Activating it announces on the camera queue that the
/// strategic view was entered.
/// </summary>
public class StrategicViewHandler {

	StrategicCamera strategicCam;

	//note that this is not a MonoBehaviour, therefore it's not attached to any GameObject
	public StrategicViewHandler(StrategicCamera aCamera) {
		strategicCam = aCamera;
	}

	public void Activate() {
		MessageBroker.Instance.SendMessage(CameraEventQueues.Default, strategicCam, CameraEventMessages.EnterStrategicCam);
	}
}
