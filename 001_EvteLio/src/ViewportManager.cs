/*
 * Drives the editor camera rig: a Container transform holding the camera is rotated, panned and
 * zoomed within limits, and SetViewMode switches both cameras between perspective and
 * orthographic. It also snaps mouse positions on the ground plane to asset grids and forwards
 * viewport input to ViewportToolManager. The Zoom, Rotation and Position setters clamp every
 * change and apply it straight to the transforms and cameras, so all movement goes through them.
 */
using UnityEngine;
using EvteLio.Helpers;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Events;
using EvteLio.TXEditor.Viewport;

public class ViewportManager : MonoBehaviour {
	public float ZoomSpeed = 2000f;
	public float MaxZoomDistance = 1000f;
	public float MinZoomDistance = 10f;
	public float PanSensitivity = 0.2f;
	public float RotationSensitivity = 0.5f;
	public float MaxVerticalRotation = -60f;
	public bool IsPerspectiveView { get; private set; }

	Plane ground = new Plane (Vector3.up, Vector3.zero);

	public void SetViewMode(bool perspective) {
		IsPerspectiveView = perspective;
		ViewportCamera.orthographic = !perspective;
		SelectionCamera.orthographic = !perspective;
		// Reassigning the stored values re-runs the setters, applying the new mode's limits;
		// orthographic mode forces the rotation to (0, 0).
		Rotation = _rotation;
		Zoom = _zoom;
		OnPerspectiveViewChanged ();
	}

	#region Singleton Instance
	public static ViewportManager Instance { get; private set; }

	public bool IsMouseInViewport { get; private set; }

	void Awake() {
		Instance = this;
	}
	#endregion

	Camera cam;

	// Use this for initialization
	void Start () {
		cam = Camera.main;
		Zoom = cam.transform.localPosition.y;
		_rotation = Container.localRotation.eulerAngles;
		// Has to run after cam is assigned above, because the Zoom setter moves cam.
		SetViewMode (true);
	}


	public Camera ViewportCamera;
	public Camera SelectionCamera;
	public Transform Container;
	public Transform GridLines;

	public Rect PanRect;
	float _zoom;
	Vector2 _rotation;

	public float Zoom {
		get { return _zoom; }
		set {
			// Clamps to [MinZoomDistance, MaxZoomDistance]: with the defaults, 5 becomes 10 and
			// 1500 becomes 1000. The same value sets the camera height and both orthographic
			// sizes.
			_zoom = Mathf.Max(value, MinZoomDistance);
			_zoom = Mathf.Min(_zoom, MaxZoomDistance);
			cam.transform.localPosition = new Vector3(0f, _zoom, 0f);
			ViewportCamera.orthographicSize = _zoom;
			SelectionCamera.orthographicSize = _zoom;
		}
	}

	public Vector2 Rotation {
		get {
			return _rotation;
		}
		set {
			if (IsPerspectiveView) {
				_rotation.x = AngleHelper.CenterDegrees (value.x);
				_rotation.y = value.y;
			} else {
				_rotation.x = 0f;
				_rotation.y = 0f;
			}
			// Pitch stays between MaxVerticalRotation and 0: -75 becomes -60 and 10 becomes 0 with
			// the default limit.
			if (_rotation.x > 0f)
				_rotation.x = 0f;
			if (_rotation.x < MaxVerticalRotation)
				_rotation.x = MaxVerticalRotation;

			Container.localRotation = Quaternion.Euler (_rotation.x, _rotation.y, 0f);
		}
	}
	public void ZoomBy(float delta) {
		// The step grows with the current zoom so zooming feels even at any distance: zoom 100 and
		// delta 0.001 give 0.001 * 2000 * 5 = 10, so zoom becomes 90.
		Zoom -= delta * ZoomSpeed * (Zoom / 20f);
	}

	public void PanBy(Vector2 delta) {
		// Checks if you are pointing at the ground while dragging
		// if you do, it consideres moving the object 1:1 instead of rough estimation
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		float enter = 100f;

		Vector3 delta3 = Container.localPosition;

		// The container moves by the difference between the ground points under the cursor and
		// under the cursor plus delta, so the ground follows the pointer closely.
		if (ground.Raycast( ray, out enter)) {
			Vector3 currentPoint = ray.GetPoint(enter);
			
			// detect where the next touch point would be at next raycast point
			ray = cam.ScreenPointToRay(Input.mousePosition + new Vector3(delta.x, delta.y,0));
			
			if (ground.Raycast( ray, out enter)) {
				Vector3 delta3Estimation = ray.GetPoint(enter);
				// Calculate
				delta3Estimation = delta3Estimation - currentPoint;
				delta3 += delta3Estimation;
			} else  {
				Debug.Log("no hit before!!");
			}
		} else {
		
			// fall backs moving at 60 deg angle
			// In case Pan does not work for you, please adjust the MaxVerticalRotation accordingly
			Debug.LogWarning("Please adjust the MaxVerticalRotation to prevent using the alternative panning system");
			// Without a ground hit the pan is scaled by sensitivity and zoom, moved in the
			// container's own axes, then flattened to y = 0.
			delta = delta * PanSensitivity * (Zoom / 650f) ;
			Container.Translate (delta.x, 0f, delta.y, Space.Self);
			delta3 = Container.localPosition;
			delta3.y = 0f;
		} 
		// Passing through Position clamps the result to PanRect.
		Position = delta3;
	}


	// gets limiited Position
	public Vector3 Position {
		get {
			return Container.localPosition;
		}
		set {
			// PanRect's x range limits world x, and its y range limits world z.
			if (value.x < PanRect.xMin)
				value.x = PanRect.xMin;
			if (value.x > PanRect.xMax)
				value.x = PanRect.xMax;
			if (value.z < PanRect.yMin)
				value.z = PanRect.yMin;
			if (value.z > PanRect.yMax)
				value.z = PanRect.yMax;



			Container.localPosition = value;
			// The grid lines follow in 20-unit steps: x = 47 gives 40 and x = -5 gives -20, so the
			// grid keeps its pattern while the view pans.
			value.x = Mathf.Floor(value.x / 20f) * 20f;
			value.z = Mathf.Floor(value.z / 20f) * 20f;
			GridLines.localPosition = value;
		}
	}

	public void RotateBy(Vector2 delta) {
		Rotation = Rotation + delta * RotationSensitivity;
	}

	public void SetMouseInViewport(bool value) {
		this.IsMouseInViewport = value;
		if (!IsMouseInViewport)
			SelectionManager.Instance.SelectionContainer.transform.position = new Vector3 (0f, 10000f, 0f);
	}

	public Vector3 GetMousePosition(Vector2 snapping) {
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		float enter = 1000f;
		
		if (ground.Raycast(ray, out enter)) {
			Vector3 hitPoing = ray.GetPoint(enter);

			// Snaps to cell centers: snapping.x = 2 and x = 5.3 give floor(2.65) * 2 + 1 = 5.
			hitPoing.x = Mathf.Floor(hitPoing.x / snapping.x) * snapping.x + snapping.x / 2f;
			hitPoing.z = Mathf.Floor(hitPoing.z / snapping.y) * snapping.y + snapping.y / 2f;

			return hitPoing;
		}
		// A ray that misses the ground plane returns the world origin.
		return Vector3.zero;
	}


	//Events---------

	public NoParams OnPerspectiveViewChanged = () => {};
	public void OnClick(int mouseButton) {
		ViewportToolManager.Instance.OnClick (mouseButton);
	}

	public void OnKey(KeyCode key) {
		ViewportToolManager.Instance.OnKey (key);
	}

	public void OnDoubleClick(int mouseButton) {
		ViewportToolManager.Instance.OnDoubleClick (mouseButton);
	}

	public void OnDragStart(int mouseButton) {
		ViewportToolManager.Instance.OnDragStart (mouseButton);
	}

	public void OnDragEnd() {
		// Passes whether the mouse is over the viewport, which lets tools tell a drop inside the
		// viewport from one outside it.
		ViewportToolManager.Instance.OnDragEnd (IsMouseInViewport);
	}

	protected void OnDestroy() {
		Instance = null;
	}
} 
