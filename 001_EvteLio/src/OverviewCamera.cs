/*
 * Drives the overview camera. A container transform eases each frame toward a target pan position
 * and target yaw. Zoom is a 0–1 position in the OverviewZoom animation clip, which is played at
 * speed zero and scrubbed by hand. Callers only set targets; LateUpdate, while IsActive, eases the
 * actual values toward them. Activation also restores the overview ambient light and reapplies
 * wall hiding for the camera's facing.
 */
using UnityEngine;
using EvteLio.Helpers;
using EvteLio.SpaceHulk.GUI;

public class OverviewCamera : BaseCamera {

	public float DefaultZoom = 0.75f;
	
	public float maxZoom;
	AnimationState zoomAnim;
	private float targetZoomDistance;
	
	public float MinAutoPanZoom = 0.25f;
	public Shader gammaFxShader;
	public bool ReverseDelta = true;

	private float _currentZoomDist;

	//Awake is called when the game starts
	void Awake () {
		// Set in Awake so the floor exists before Start first writes CurrentZoomDist.
		maxZoom = 0.5f;
	}

	// Use this for initialization
	void Start ()
	{
		zoomAnim = GetComponent<Animation>()["OverviewZoom"];
		zoomAnim.speed = 0;//set animation speed to zero so that we can do it manually
		
		GetComponent<Animation>().Play("OverviewZoom");
		myCamera = GetComponent<Camera>();
		CamType = CameraType.OVERVIEW;
		IsActive = true;
		
		// Seeds the rotation target with the current yaw, so any rotation step aims at where the
		// container already is.
		targetRotation = Container.rotation;
		// Current and target zoom both start at DefaultZoom, so no zoom easing happens at start.
		CurrentZoomDist = targetZoomDistance = DefaultZoom;
		PanSpeed = 1f;
		HideRendererManager.Instance.ShowAll();	// to be safe
		// ShowAll first makes every registered object visible, then SetFacing hides the ones
		// matching the camera's facing.
		HideRendererManager.Instance.SetFacing(GetFacing());
	}
	
	private void LateUpdate()
	{
		// Per frame: pan, zoom and rotation, then the one-frame immediate flags are cleared.
		if (IsActive) {
			UpdatePan();
			UpdateZoom();
			UpdateRotation();
			Reset();
		}
		
	}
	
	public void Activate()//changes the camera to overview
	{
		IsActive = true; 
		IngameGUIManager.Instance.UpdateGUI();
		AmbientManager.Instance.ambientColor = AmbientManager.Instance.overviewAmbientColor;
		AmbientManager.Instance.ForceUpdate();
		HideRendererManager.Instance.ShowAll();
		HideRendererManager.Instance.SetFacing(GetFacing());
	}
	
	public void Deactivate()
	{
		IsActive = false;
	}
	
	#region setup methods
	public override void SetStartPosition(Vector3 position)//placing the camera on start-up
	{
		Container.transform.position = position;
		// Setting the target too keeps UpdatePan from pulling the container away from the start
		// position.
		targetPanPosition = position;
	}

	public override void SetStartRotation(float cameraTiltDegrees, float containerYRot)//starting rotation
	{	
		Container.transform.rotation = Quaternion.Euler (new Vector3 (0, containerYRot, 0));
		myCamera.transform.rotation = Quaternion.Euler (new Vector3 (cameraTiltDegrees, 0, 0));
	}
	
	#endregion
	
	#region public methods
	public float CurrentZoomDist {
		get {
			return _currentZoomDist;
		}
		private set {
			// Clamped to 0–1, then raised to at least maxZoom, then written into the animation
			// time. With maxZoom at 0.5, 0.3 stores 0.5 and 1.4 stores 1.
			_currentZoomDist = Mathf.Clamp01(value);
			_currentZoomDist = Mathf.Max(_currentZoomDist,maxZoom);
			zoomAnim.normalizedTime = _currentZoomDist;
		}
	}
	
	public void ZoomTo(float distance, bool doImmediately)
	{
		if (doImmediately) {
			CurrentZoomDist = targetZoomDistance = distance;
		} else {
			// The target is not clamped here; the setter clamps each eased value as it is applied.
			targetZoomDistance = distance;
		}
	}
	
	//moves the camera vertically up/down
	public override void Zoom(float deltaDistance, bool doImmediately)
	{
		// With ReverseDelta on, a positive delta lowers the zoom: target 0.75 with delta 0.1 gives
		// 0.65.
		if (ReverseDelta)
			deltaDistance *= -1;
		targetZoomDistance = Mathf.Clamp01(targetZoomDistance + deltaDistance);
		if (doImmediately) {
			CurrentZoomDist = targetZoomDistance;
		}
	}
	
	public override void Pan(Vector2 moveDelta, bool doImmediately)
	{
		Vector3 newTargetPanPosition = CalcPan (moveDelta);
		var p = new Vector2(newTargetPanPosition.x, newTargetPanPosition.z);
		// The step is tested on the ground plane (x, z); a step that would leave Bounds is dropped
		// whole, not shortened.
		if (Bounds.Contains(p))
		{
			if (!doImmediately)
				targetPanPosition = newTargetPanPosition;
			else {
				// An immediate pan moves the target as well, so the next UpdatePan holds still.
				Container.transform.position = targetPanPosition = newTargetPanPosition;
			}
		}
	}
	
	public void PanTo(Vector3 absolutePosition1, Vector3 absolutePosition2, bool doImmediately)
	{
		// Example: (0,0,0) and (4,0,2) give (2,0,1).
		Vector3 newTargetPanPosition = (absolutePosition1 + absolutePosition2) / 2;
		PanTo(newTargetPanPosition, doImmediately);
	}
	
	void UpdatePan()
	{
		// Covers the fraction deltaTime*PanSpeed of the remaining gap each frame, so movement
		// slows near the target; a fraction of 1 or more snaps there.
		Container.transform.position = Vector3.Lerp(Container.transform.position, targetPanPosition, Time.deltaTime*PanSpeed);
	}
	
	void UpdateZoom()
	{
		// The same easing applied to zoom, with the result passing through the clamping setter.
		CurrentZoomDist = Mathf.Lerp(CurrentZoomDist, targetZoomDistance, Time.deltaTime * ZoomSpeed);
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
			// Once the normalized yaw difference falls below the margin, the container snaps to
			// the target and rotationDone stops further slerping.
			if (AngleHelper.NormalizeDegrees(targetRotation.eulerAngles.y - Container.rotation.eulerAngles.y)<rotationMargin)
			{
				Container.rotation = targetRotation;
				rotationDone = true;
			}
		}
	}

	void Reset()
	{
		// Immediate zoom and rotate requests last for one LateUpdate only.
		zoomImmediately = false;
		rotateImmediately = false;
	}
	#endregion
	
}
