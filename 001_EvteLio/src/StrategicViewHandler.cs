using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Top-down camera handler: on entering the strategic view it centres the camera on the current
/// unit and tells the camera queue the view was entered.
/// </summary>
public class StrategicViewHandler
{
	private StrategicCamera strategicCam;

	public StrategicViewHandler(StrategicCamera aCamera)
	{
		strategicCam = aCamera;
	}

	public void Activate()
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit != null && unit.SafeTile != null)
		{
			strategicCam.PanTo(GameManager.Instance.Grid.GetTile(unit.SafeTile.Id).GetObjectPosition(), true);
		}
		MessageBroker.Instance.SendMessage(CameraEventQueues.Default, this, CameraEventMessages.EnterStrategicCam, new CameraEvent());
	}
}
