/*
 * Turns raw touches into a gesture state each frame and acts on it. UpdateInput refreshes two
 * permission flags and the list of live touches, then runs the handler for the current state,
 * which either acts (sends a Pan message, rotates or zooms the camera) or applies a transition.
 * OnStateChange reacts to each transition: it records the tile under a first touch, issues taps
 * and holds through GameInputHelper, and resets the zoom and swipe baselines. LateUpdateInput
 * eases the camera field of view toward the target set by HandleZoom. Button.skipNextEvent is set
 * while any gesture is active and stays set for 0.5 s after the state returns to None.
 */
using System.Collections.Generic;
using EvteLio.SpaceHulk.GUI;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using UnityEngine;

/// <summary>
/// Touch gesture state machine. One finger taps, holds or pans. Two fingers swipe to rotate or
/// pinch to zoom, and only with the overview camera. Anything else goes to Invalid until every finger
/// lifts.
/// </summary>
public class IOSInput : IInput
{
	public enum InputStates
	{
		None = 0,
		HoldOn = 1,
		Hold = 2,
		Pan = 3,
		Zoom = 4,
		Swipe = 5,
		Invalid = 6
	}

	public enum InputTransitions
	{
		Touch1 = 0,
		Touch1Pan = 1,
		Touch2Swipe = 2,
		HoldStarted = 3,
		HoldCanceled = 4,
		Touch1Stop = 5,
		HoldStop = 6,
		PanStart = 7,
		SwipeStart = 8,
		PanSwipe = 9,
		SwipeZoom = 10,
		SwipePan = 11,
		ZoomPan = 12,
		CameraStop = 13,
		Invalidate = 14,
		Restore = 15
	}

	/// <summary>
	/// Seconds the current single touch has lasted in HoldOn; the Touch1 transition resets it.
	/// </summary>
	private float panStartTimer = 0f;

	/// <summary>
	/// Seconds a single touch must last in HoldOn before it becomes a Hold.
	/// </summary>
	private readonly float panStartTimeout = 0.2f;

	/// <summary>
	/// Per-frame finger movement in inches (pixels divided by dpi) above which a fresh touch
	/// becomes a Pan; at 132 dpi that is just over 13.2 pixels in one frame.
	/// </summary>
	private readonly float panStartMagnitude = 0.1f;

	/// <summary>
	/// Rate per second used in LateUpdateInput to ease the field of view toward wantedZoom.
	/// </summary>
	private readonly float smoothZoom = 3.4f;

	/// <summary>
	/// Used as the upper clamp bound, in degrees of field of view, in HandleZoom.
	/// </summary>
	private readonly float minZoom = 90f;

	/// <summary>
	/// Used as the lower clamp bound, in degrees of field of view, in HandleZoom.
	/// </summary>
	private readonly float maxZoom = 40f;

	/// <summary>
	/// Finger separation in inches above which a two-finger Swipe turns into a Zoom.
	/// </summary>
	private readonly float maxSwipeDistance = 1.2f;

	/// <summary>
	/// Distance in inches the first finger must travel from where the swipe began to rotate the
	/// camera.
	/// </summary>
	private readonly float swipeRotationTriggerDistance = 1.1f;

	/// <summary>
	/// Screen dots per inch, used to turn pixel distances into inches so thresholds don't depend on
	/// the device.
	/// </summary>
	private float dpi;

	/// <summary>
	/// Tile under the finger when a single touch began; Check3DClick compares it with the tile at
	/// release to decide on a tile click.
	/// </summary>
	private GridTile touchedTile;

	private FiniteStateMachine stateMachine;

	/// <summary>
	/// Refreshed each UpdateInput: true only while the game awaits user input with the overview
	/// camera; tap and hold need it.
	/// </summary>
	private bool gameInput;

	/// <summary>
	/// Refreshed each UpdateInput: true while controls are enabled and the camera is overview or
	/// strategic; without it no gesture starts, and active ones are invalidated.
	/// </summary>
	private bool wholeInput;

	/// <summary>
	/// Touches still down this frame, as filtered by GetActiveTouches.
	/// </summary>
	private List<Touch> touches;

	/// <summary>
	/// Finger separation in inches at the start of a zoom; 0 means not yet captured, and
	/// OnStateChange forces 0 on entering Zoom.
	/// </summary>
	private float initialZoomDistance;

	private float wantedZoom;

	/// <summary>
	/// Field of view captured together with initialZoomDistance; the pinch ratio divides it.
	/// </summary>
	private float initialFOV;

	/// <summary>
	/// Seconds left before Button.skipNextEvent may be cleared after returning to None.
	/// </summary>
	private float skipUITimer = 0f;

	/// <summary>
	/// Screen position of the first live touch in the latest frame that had one; after all fingers
	/// lift it still holds where the gesture ended, which Check3DClick and CheckHoldStart raycast.
	/// </summary>
	private Vector3 endPosition = ViewManager.FarPosition;

	/// <summary>
	/// False until HandleSwipe records initialSwipePosition; OnStateChange clears it on entering
	/// Swipe.
	/// </summary>
	private bool swipePositionSet;

	private Vector2 initialSwipePosition;

	private UICamera _uicamera;

	private Camera _cameraObject;

	/// <summary>
	/// Finds the UICamera on "_GUI/Camera" on first use and caches it; Unity's null check makes it
	/// look again if the object was destroyed.
	/// </summary>
	public UICamera CachedUICamera
	{
		get
		{
			if (_uicamera == null)
			{
				_uicamera = GameObject.Find("_GUI/Camera").GetComponent<UICamera>();
			}
			return _uicamera;
		}
	}

	/// <summary>
	/// Same lazy lookup as CachedUICamera, for the Camera component on that object.
	/// </summary>
	public Camera CachedUICameraObject
	{
		get
		{
			if (_cameraObject == null)
			{
				_cameraObject = GameObject.Find("_GUI/Camera").GetComponent<Camera>();
			}
			return _cameraObject;
		}
	}

	public InputStates State
	{
		get
		{
			return (InputStates)stateMachine.GetCurrentState();
		}
	}

	public IOSInput()
	{
		InitStates();
		// Screen.dpi reports 0 when unknown; 132 is used instead so dpi is never a zero divisor.
		dpi = Screen.dpi;
		if (dpi == 0f)
		{
			Debug.LogError("Unable to determine screen DPI. Setting to 132");
			dpi = 132f;
		}
	}

	private void InitStates()
	{
		// Invalidate leaves every state except Invalid, and only Restore, applied once all fingers
		// lift, leads out of Invalid; CameraStop ends Pan, Zoom and Swipe when no finger is down.
		stateMachine = new FiniteStateMachine();
		stateMachine.AddStates(typeof(InputStates));
		stateMachine.AddStateTransition(InputStates.None, InputStates.HoldOn, InputTransitions.Touch1);
		stateMachine.AddStateTransition(InputStates.None, InputStates.Pan, InputTransitions.Touch1Pan);
		stateMachine.AddStateTransition(InputStates.None, InputStates.Swipe, InputTransitions.Touch2Swipe);
		stateMachine.AddStateTransition(InputStates.HoldOn, InputStates.Hold, InputTransitions.HoldStarted);
		stateMachine.AddStateTransition(InputStates.Hold, InputStates.Pan, InputTransitions.HoldCanceled);
		stateMachine.AddStateTransition(InputStates.HoldOn, InputStates.None, InputTransitions.Touch1Stop);
		stateMachine.AddStateTransition(InputStates.Hold, InputStates.None, InputTransitions.HoldStop);
		stateMachine.AddStateTransition(InputStates.HoldOn, InputStates.Pan, InputTransitions.PanStart);
		stateMachine.AddStateTransition(InputStates.HoldOn, InputStates.Swipe, InputTransitions.SwipeStart);
		stateMachine.AddStateTransition(InputStates.Pan, InputStates.Swipe, InputTransitions.PanSwipe);
		stateMachine.AddStateTransition(InputStates.Swipe, InputStates.Zoom, InputTransitions.SwipeZoom);
		stateMachine.AddStateTransition(InputStates.Zoom, InputStates.Pan, InputTransitions.ZoomPan);
		stateMachine.AddStateTransition(InputStates.Swipe, InputStates.Pan, InputTransitions.SwipePan);
		stateMachine.AddGroupTransition(InputTransitions.CameraStop, InputStates.None, new object[3]
		{
			InputStates.Pan,
			InputStates.Zoom,
			InputStates.Swipe
		});
		stateMachine.AddGroupTransition(InputTransitions.Invalidate, InputStates.Invalid, new object[6]
		{
			InputStates.HoldOn,
			InputStates.Hold,
			InputStates.Pan,
			InputStates.Zoom,
			InputStates.Swipe,
			InputStates.None
		});
		stateMachine.AddStateTransition(InputStates.Invalid, InputStates.None, InputTransitions.Restore);
		stateMachine.onStateChange = OnStateChange;
	}

	public void UpdateInput()
	{
		gameInput = (StateManager.State == GameStates.UserInput && CameraManager.Instance.CurrentCameraType == CameraType.OVERVIEW);
		wholeInput = (InputManager.Instance.ControlsEnabled && (CameraManager.Instance.CurrentCameraType == CameraType.OVERVIEW || CameraManager.Instance.CurrentCameraType == CameraType.STRATEGIC));
		// Touches are gathered before CheckControls so every state handler sees this frame's
		// fingers.
		touches = GetActiveTouches();
		CheckControls();
		// The in-game GUI is active only while no gesture is in progress.
		IngameGUIManager.Instance.SetActive(State == InputStates.None);
		CheckUITimer();
	}

	public void LateUpdateInput()
	{
		if (State == InputStates.Zoom)
		{
			Camera activeCamera = CameraManager.Instance.GetActiveCamera();
			if (!Mathf.Approximately(activeCamera.fieldOfView, wantedZoom))
			{
				// Each frame closes deltaTime times 3.4 of the remaining gap, about 5.7% at 60
				// fps; the easing stops wherever it is once the state leaves Zoom.
				activeCamera.fieldOfView = Mathf.Lerp(activeCamera.fieldOfView, wantedZoom, Time.deltaTime * smoothZoom);
			}
		}
	}

	private void CheckControls()
	{
		if (State == InputStates.None)
		{
			ProcessNoneState();
		}
		else if (State == InputStates.HoldOn)
		{
			ProcessHoldOnState();
		}
		else if (State == InputStates.Hold)
		{
			ProcessHoldState();
		}
		else if (State == InputStates.Pan)
		{
			ProcessPanState();
		}
		else if (State == InputStates.Swipe)
		{
			ProcessSwipeState();
		}
		else if (State == InputStates.Zoom)
		{
			ProcessZoomState();
		}
		else if (State == InputStates.Invalid)
		{
			ProcessInvalidState();
		}
	}

	private void OnStateChange(int fromStateId, int toStateId, int transId)
	{
		// A change that carries no transition id (-1) has no side effects here.
		if (transId == -1)
		{
			return;
		}
		InputTransitions inputTransitions = (InputTransitions)transId;
		InputStates inputStates = (InputStates)fromStateId;
		InputStates inputStates2 = (InputStates)toStateId;
		// Entering Zoom clears the baseline so HandleZoom captures a fresh finger distance and
		// field of view.
		if (inputStates2 == InputStates.Zoom && inputStates != InputStates.Zoom)
		{
			initialZoomDistance = 0f;
		}
		if (inputStates2 == InputStates.Swipe && inputStates != InputStates.Swipe)
		{
			swipePositionSet = false;
		}
		// Touch1 starts a possible tap or hold: the hold timer restarts and the tile under the
		// finger is noted.
		if (inputTransitions == InputTransitions.Touch1)
		{
			panStartTimer = 0f;
			touchedTile = GameInputHelper.Instance.SimpleRaycastTile(GetTouchPosition(touches[0]));
		}
		else if (inputTransitions == InputTransitions.Touch1Stop)
		{
			// Lifting from HoldOn or from Hold both end as a click at endPosition, after which the
			// touched tile is dropped.
			Check3DClick();
			touchedTile = null;
		}
		else if (inputTransitions == InputTransitions.HoldStarted)
		{
			// CheckHoldStart may itself apply HoldCanceled, turning the Hold into a Pan.
			CheckHoldStart();
		}
		else if (inputTransitions == InputTransitions.HoldStop)
		{
			Check3DClick();
			touchedTile = null;
		}
		else
		{
			// Any other transition means the touch is no longer a tap or hold, so its tile is
			// forgotten.
			touchedTile = null;
		}
		// While a gesture runs, UI button events are skipped; returning to None keeps them skipped
		// for 0.5 s more, until CheckUITimer clears the flag.
		if (inputStates2 != InputStates.None)
		{
			Button.skipNextEvent = true;
		}
		else
		{
			StartSkipUITimer();
		}
	}

	private void ProcessNoneState()
	{
		// Without wholeInput touches are ignored and the state stays None rather than going
		// Invalid.
		if (!wholeInput)
		{
			return;
		}
		if (touches.Count == 0)
		{
			return;
		}
		// One finger is a tap or hold candidate when gameInput allows, otherwise a Pan at once;
		// two fingers on the overview camera start a Swipe; anything else, such as three fingers,
		// is Invalid.
		if (touches.Count == 1)
		{
			if (gameInput)
			{
				stateMachine.ApplyTransition(InputTransitions.Touch1);
			}
			else
			{
				stateMachine.ApplyTransition(InputTransitions.Touch1Pan);
			}
		}
		else if (touches.Count == 2 && CameraManager.Instance.CurrentCameraType == CameraType.OVERVIEW)
		{
			stateMachine.ApplyTransition(InputTransitions.Touch2Swipe);
		}
		else
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
	}

	private void ProcessHoldOnState()
	{
		if (!wholeInput || !gameInput)
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
		else if (touches.Count == 0)
		{
			stateMachine.ApplyTransition(InputTransitions.Touch1Stop);
		}
		else if (touches.Count == 1)
		{
			// The timer is checked before movement, so a finger held still for 0.25 s and then
			// dragged becomes a Hold, not a Pan.
			panStartTimer += Time.deltaTime;
			if (panStartTimer > panStartTimeout)
			{
				stateMachine.ApplyTransition(InputTransitions.HoldStarted);
			}
			else if (touches[0].phase == TouchPhase.Moved && touches[0].deltaPosition.magnitude / dpi > panStartMagnitude)
			{
				stateMachine.ApplyTransition(InputTransitions.PanStart);
			}
		}
		else if (touches.Count == 2 && CameraManager.Instance.CurrentCameraType == CameraType.OVERVIEW)
		{
			stateMachine.ApplyTransition(InputTransitions.SwipeStart);
		}
		else
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
	}

	private void ProcessHoldState()
	{
		// A single finger staying down keeps the Hold with no further action; lifting clicks, and
		// a second finger invalidates.
		if (!wholeInput || !gameInput)
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
		else if (touches.Count == 0)
		{
			stateMachine.ApplyTransition(InputTransitions.HoldStop);
		}
		else if (touches.Count > 1)
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
	}

	private void ProcessPanState()
	{
		if (!wholeInput)
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
		else if (touches.Count == 0)
		{
			stateMachine.ApplyTransition(InputTransitions.CameraStop);
		}
		else if (touches.Count == 1)
		{
			// The finger's pixel delta for this frame, negated, is sent as the Pan message
			// argument on every frame the finger stays down.
			Vector2 arg = -touches[0].deltaPosition;
			MessageBroker.Instance.SendMessage(InputManagerQueues.Default, this, InputManagerMessages.Pan, arg);
		}
		else if (touches.Count == 2 && CameraManager.Instance.CurrentCameraType == CameraType.OVERVIEW)
		{
			stateMachine.ApplyTransition(InputTransitions.PanSwipe);
		}
		else
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
	}

	private void ProcessSwipeState()
	{
		// Swipe and Zoom need the overview camera throughout; switching cameras mid-gesture
		// invalidates it.
		if (!wholeInput || CameraManager.Instance.CurrentCameraType != CameraType.OVERVIEW)
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
		else if (touches.Count == 0)
		{
			stateMachine.ApplyTransition(InputTransitions.CameraStop);
		}
		else if (touches.Count == 2)
		{
			HandleSwipe();
		}
		else if (touches.Count == 1)
		{
			// Lifting one of the two fingers hands over to a one-finger Pan.
			stateMachine.ApplyTransition(InputTransitions.SwipePan);
		}
		else
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
	}

	private void ProcessZoomState()
	{
		if (!wholeInput || CameraManager.Instance.CurrentCameraType != CameraType.OVERVIEW)
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
		else if (touches.Count == 0)
		{
			stateMachine.ApplyTransition(InputTransitions.CameraStop);
		}
		else if (touches.Count == 2)
		{
			HandleZoom();
		}
		else if (touches.Count == 1)
		{
			stateMachine.ApplyTransition(InputTransitions.ZoomPan);
		}
		else
		{
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
	}

	private void ProcessInvalidState()
	{
		// Invalid waits here until every finger has lifted.
		if (touches.Count == 0)
		{
			stateMachine.ApplyTransition(InputTransitions.Restore);
		}
	}

	private List<Touch> GetActiveTouches()
	{
		// Only Began, Moved and Stationary touches count; Ended and Canceled ones are dropped, so
		// a lifting finger is already absent from the list in its last frame.
		List<Touch> list = new List<Touch>();
		if (Input.touchCount == 0)
		{
			return list;
		}
		bool flag = false;
		Touch[] touches = Input.touches;
		foreach (Touch touch in touches)
		{
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				list.Add(touch);
				if (!flag)
				{
					// endPosition follows the first live touch; when no touch is live it keeps its
					// last value.
					endPosition = GetTouchPosition(touch);
					flag = true;
				}
			}
		}
		return list;
	}

	private void Check3DClick()
	{
		// An object under the release point takes priority over tiles.
		GameObject gameObject = GameInputHelper.Instance.SimpleRaycastObject(endPosition);
		if (gameObject != null)
		{
			GameInputHelper.Instance.ObjectClicked(gameObject, 0, TileClickType.Click);
			return;
		}
		GridTile gridTile = GameInputHelper.Instance.SimpleRaycastTile(endPosition);
		// A tile click needs the release to land on the same tile the touch began on (reference
		// comparison); otherwise, including when no tile was recorded, it is an empty click.
		if (touchedTile != null && (object)touchedTile == gridTile)
		{
			GameInputHelper.Instance.TileSimpleClicked(touchedTile, TileClickType.Click);
		}
		else
		{
			GameInputHelper.Instance.EmptyClick(0, TileClickType.Click);
		}
	}

	private void CheckHoldStart()
	{
		// The tile is raycast again if none was found under the finger at Touch1.
		if (touchedTile == null)
		{
			touchedTile = GameInputHelper.Instance.SimpleRaycastTile(GetTouchPosition(touches[0]));
		}
		// A usable tile gets a Hold click; otherwise an object under endPosition keeps the Hold
		// with no action, and only empty ground cancels it into a Pan.
		if (touchedTile != null && ActionManager.Instance.CanUseTile(touchedTile))
		{
			GameInputHelper.Instance.TileSimpleClicked(touchedTile, TileClickType.Hold);
		}
		else
		{
			if (GameInputHelper.Instance.SimpleRaycastObject(endPosition) != null)
			{
				return;
			}
			stateMachine.ApplyTransition(InputTransitions.HoldCanceled);
		}
	}

	private Vector3 GetTouchPosition(Touch touch)
	{
		// Vector2 converts to Vector3 with z set to 0.
		return touch.position;
	}

	private void HandleSwipe()
	{
		// Distances use the first two entries of Input.touches, converted to inches; a zero
		// distance leaves the frame without effect.
		float fingerDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position) / dpi;
		if (fingerDistance == 0f)
		{
			return;
		}
		// Fingers spread wider than 1.2 inches turn the swipe into a pinch zoom.
		if (fingerDistance > maxSwipeDistance)
		{
			stateMachine.ApplyTransition(InputTransitions.SwipeZoom);
			return;
		}
		if (!swipePositionSet)
		{
			initialSwipePosition = Input.touches[0].position;
			swipePositionSet = true;
		}
		// At 132 dpi the first finger must travel about 145 pixels (1.1 times 132) from its start
		// before the camera rotates.
		float swipeDistance = Vector2.Distance(Input.touches[0].position, initialSwipePosition) / dpi;
		if (swipeDistance >= swipeRotationTriggerDistance)
		{
			// The sign of the horizontal travel picks the direction; Invalidate follows, so one
			// swipe rotates once and nothing else happens until all fingers lift.
			bool left = Input.touches[0].position.x - initialSwipePosition.x < 0f;
			CameraManager.Instance.RotateCamera(left);
			stateMachine.ApplyTransition(InputTransitions.Invalidate);
		}
	}

	private void HandleZoom()
	{
		// The field of view scales inversely with finger separation, clamped to 40..90: started 1
		// inch apart at 60, at 1.5 inches the ratio is 1.5 and 60/1.5 gives 40, while at 2 inches
		// 30 clamps to 40.
		float fingerDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position) / dpi;
		if (!(fingerDistance == 0f))
		{
			if (initialZoomDistance == 0f)
			{
				initialZoomDistance = fingerDistance;
				initialFOV = CameraManager.Instance.GetActiveCamera().fieldOfView;
			}
			float zoomRatio = fingerDistance / initialZoomDistance;
			wantedZoom = Mathf.Clamp(initialFOV / zoomRatio, maxZoom, minZoom);
		}
	}

	private void StartSkipUITimer()
	{
		// Keeps button events skipped for 0.5 s after a gesture ends.
		Button.skipNextEvent = true;
		skipUITimer = 0.5f;
	}

	private void CheckUITimer()
	{
		// The flag is cleared only once the timer has run out and the state is still None; the
		// start of any gesture sets it again.
		if (Button.skipNextEvent)
		{
			if (skipUITimer > 0f)
			{
				skipUITimer -= Time.deltaTime;
			}
			if (skipUITimer <= 0f && State == InputStates.None)
			{
				Button.skipNextEvent = false;
			}
		}
	}
}
