/*
 * A second top-down camera that pans and rotates but ignores zoom. Its GameObject is switched off
 * at start and between uses. Activate takes over the overview camera's target yaw at once, and
 * Deactivate hands its own target yaw back, so the view keeps its orientation across switches.
 * Pans pass through ClampWithinBounds instead of being rejected.
 */
using UnityEngine;
using EvteLio.Helpers;
using EvteLio.SpaceHulk.CameraSystem;
using EvteLio.SpaceHulk.GUI;

public class StrategicCamera : BaseCamera {

	// Use this for initialization
	void Start () {
		myCamera = GetComponent<Camera>();
		CamType = CameraType.STRATEGIC;
		IsActive = false;
		// With the whole GameObject off, LateUpdate does not run until Activate.
		gameObject.SetActive(false);
	}
	
	void LateUpdate()
	{
		if (IsActive) {
			UpdatePan();
			UpdateRotation();
		}
	}
	

	public void Activate()
	{
		gameObject.SetActive(true);
		IsActive = true;
		AmbientManager.Instance.ambientColor = AmbientManager.Instance.overviewAmbientColor;
		AmbientManager.Instance.ForceUpdate();
		IngameGUIManager.Instance.UpdateGUI();
		// reset current rotation
		var targetEulerAngles = transform.localEulerAngles;
		// Only the yaw is copied from the overview camera's rotation target, applied immediately
		// so no swing is seen.
		targetEulerAngles.y = CameraManager.Instance.OverviewCamera.RotationTargetY;
		RotateTo(targetEulerAngles.y, true);
	}
	
	
	public void Deactivate()
	{
		IsActive = false;
		// Hands its target yaw back before the GameObject is switched off.
		CameraManager.Instance.OverviewCamera.RotateTo(targetRotation.eulerAngles.y , true);
		gameObject.SetActive(false);
	}
	
	#region setup methods
	public override void SetStartPosition(Vector3 position)
	{
		Container.transform.position = position;
		targetPanPosition = position;
	}
	
	public override void SetStartRotation(float cameraTiltDegrees, float containerYRot)
	{	
		Container.transform.rotation = Quaternion.Euler (new Vector3 (0, containerYRot, 0));
		myCamera.transform.rotation = Quaternion.Euler (new Vector3 (cameraTiltDegrees, 0, 0));
	}
	
	#endregion
	
	#region public methods
	
	
	public override void Zoom (float aValue, bool doImmediately) {
		// not zoomable
		
	}
	
	public override void Pan(Vector2 moveDelta, bool doImmediately)
	{
		Vector3 newTargetPanPosition = CalcPan (moveDelta);	
		// Unlike OverviewCamera.Pan, there is no Bounds.Contains test, so a step is never dropped.
		newTargetPanPosition = ClampWithinBounds(newTargetPanPosition);
	
		if (!doImmediately)
			targetPanPosition = newTargetPanPosition;
		else {
			Container.transform.position = targetPanPosition = newTargetPanPosition;
		}
	}
	
	void UpdatePan()
	{
		Container.transform.position = Vector3.Lerp(Container.transform.position, targetPanPosition, Time.deltaTime*PanSpeed);
	}
	
	void UpdateRotation()
	{
		float rotationMargin = 0.05f;//if number is lower then 1E-05 then camera might spin a little when working with decimals
		if (!rotationDone) {
			if (!rotateImmediately) {
				Container.rotation = Quaternion.Slerp(Container.rotation,targetRotation, RotationSpeed*Time.deltaTime);
			} else {
				Container.rotation = targetRotation;
			}
			// Snaps to the target once within the margin, and rotationDone stops further slerping.
			if (AngleHelper.NormalizeDegrees(targetRotation.eulerAngles.y - Container.rotation.eulerAngles.y)<rotationMargin)	{
				Container.rotation = targetRotation;
				rotationDone = true;
			}
		}
	}
	
	
	#endregion
	
	
}
