/*
 * Switches between the overview, strategic and action cameras and forwards pan, pan-to, zoom and
 * rotate requests to whichever one is current. Input arrives as broker messages. It is acted on
 * only during the Game combat state, and only while the current player's controller is Player.
 * Awake sets Instance and builds the camera handlers before any other script can use them. Start
 * then picks the overview camera and subscribes to the input queue. OnDestroy undoes both. The
 * bounds setter keeps the overview and strategic cameras sharing one rectangle.
 */
using UnityEngine;
using System.Collections.Generic;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using EvteLio.SpaceHulk.CameraSystem;
using Debug = Debugger;

public class CameraManager : MonoBehaviour, IMessageSubscriber
{	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; StrategicCamera and other scripts reach the cameras
	/// through it.
	/// </summary>
	public static CameraManager Instance;

	/// <summary>
	/// When set, SetActiveCamera refuses any switch to ACTION.
	/// </summary>
	public bool DEBUG_DeactivateActionCam = false;
	public OverviewCamera OverviewCamera;
	public StrategicCamera StrategicCamera;
	public ActionCamera ActionCamera;
	public POVCamera POVCamera;
	private ActionCameraHandler actionCamHandler;
	private OverviewCameraHandler overviewCamHandler;
	private Rect cameraBounds;

	#region Gamepad constants
	private CameraType gamepadCameraType = CameraType.POV;
	#endregion
	
	/// <summary>
	/// Decides where input goes. GetCurrentCamera yields only the overview or strategic camera, so
	/// each route that uses it first rules out ACTION.
	/// </summary>
	private CameraType currentCameraType;
	private AmbientManager ambientManager;
	
	/// <summary>
	/// Degrees per RotateCamera call: left gives +90, right gives −90.
	/// </summary>
	private int rotationAngle = 90;
	
	private StrategicViewHandler strategicViewHandler;
	
	public Rect CameraBounds {
		get { return cameraBounds; }
		set {
			// One rectangle is shared, so both cameras always get the same new bounds.
			cameraBounds = value;
			OverviewCamera.Bounds = value;
			StrategicCamera.Bounds = value;
		}
	}	

	public CameraType GamepadCameraType {
		get { return gamepadCameraType; }
	}
	
	void Awake()
	{
		Instance = this;
		// Uses SendMessage, so whichever component on the overview camera's GameObject has a
		// RemoveBloomComponent method handles it.
		OverviewCamera.gameObject.SendMessage("RemoveBloomComponent");
		// Built in Awake so the handlers exist before any Start runs; OverviewCameraHandler
		// subscribes itself in its constructor.
		actionCamHandler = new ActionCameraHandler(ActionCamera);
		overviewCamHandler = new OverviewCameraHandler(OverviewCamera);
		strategicViewHandler = new StrategicViewHandler(StrategicCamera);
	}
	
	protected void OnDestroy()
    {
		// Also takes the handlers built in Awake off the broker.
		RemoveSubsciptions();
        Instance = null;
    }
	
	// Use this for initialization
	void Start()
	{
		ambientManager = AmbientManager.Instance;
		// Starts with the overview ambient colour, matching the overview camera chosen a few lines
		// below.
		ambientManager.ambientColor = ambientManager.overviewAmbientColor;
		ambientManager.ForceUpdate();
		currentCameraType = CameraType.OVERVIEW;
		if (StrategicCamera != null) {
			StrategicCamera.IsActive = false;
		}
		InitSubsciptions();
	}

	public StrategicViewHandler StrategicViewHandler {
		get { return strategicViewHandler; }
	}
	
	public CameraType CurrentCameraType {
		get { return currentCameraType; }
	}
	
	public void OnMessage(string queueName, Message message)
	{	
		// Each input branch drops the message unless combat is in its Game state and the current
		// player's controller is Player.
		if (message.Is(InputManagerMessages.Pan))
		{
			if (Combat.State != CombatState.Game)
				return;

			var currentPlayer = Combat.TurnController.GetCurrentPlayer();
			if (currentPlayer.Controller != UnitControllerType.Player)
				return;
				
			var moveDelta = (Vector2) message.MessageObject;
			// Drag pans go through the immediate overload, while PanTo below eases toward its
			// target.
			PanCamera(moveDelta,CameraInputSender.PLAYER_INPUT);
		}
		else if (message.Is(InputManagerMessages.PanTo))
		{
			if (Combat.State != CombatState.Game)
				return;

			var currentPlayer = Combat.TurnController.GetCurrentPlayer();
			if (currentPlayer.Controller != UnitControllerType.Player)
				return;
				
			var absolutePosition = (Vector3) message.MessageObject;
			PanTo(absolutePosition, false);
		}
		else if (message.Is(InputManagerMessages.Zoom)) {
			if (Combat.State != CombatState.Game)
				return;

			var currentPlayer = Combat.TurnController.GetCurrentPlayer();
			if (currentPlayer.Controller != UnitControllerType.Player)
				return;
				
			// No zoom in the action view, where GetCurrentCamera would return null.
			if (currentCameraType == CameraType.ACTION) {
				return;
			}
			
			var deltaDistance = (float)message.MessageObject;
			GetCurrentCamera().Zoom(deltaDistance, false);
		}
	}
	
	public OverviewCameraHandler OverviewCamHandler {
		get { return overviewCamHandler; }
	}
	
	public void SetCameraStartPos (Vector3 overviewPos)
	{
		OverviewCamera.SetStartPosition(overviewPos);
		StrategicCamera.SetStartPosition(overviewPos);
	}
	
	
	
	public void SetActiveCamera(CameraType aCamera)
	{
		// Re-selecting the current type does nothing, so Activate is not repeated.
		if (currentCameraType == aCamera)
			return;
		
		if (DEBUG_DeactivateActionCam && aCamera == CameraType.ACTION)
			return;
		
		// Deactivation reads the old type, so this switch must run before currentCameraType is
		// overwritten.
		switch(currentCameraType) {
			case CameraType.ACTION: 
				ActionCamera.Deactivate();
				break;
			case CameraType.OVERVIEW:
				OverviewCamera.Deactivate();
				break;
			case CameraType.STRATEGIC: 
				StrategicCamera.Deactivate();
				break;
			default:
				Debugger.LogError("Error when deactivating camera. Trying to set: " + aCamera + " Current: " + currentCameraType);
				break;
		}
		currentCameraType = aCamera;
		switch (aCamera) {
			case CameraType.ACTION: 
				ActionCamera.Activate();
				break;
			case CameraType.OVERVIEW:
				OverviewCamera.Activate();
				break;
			case CameraType.STRATEGIC: 
				StrategicCamera.Activate();
				// The strategic view also activates its view handler.
				strategicViewHandler.Activate();
				break;
			default:
				Debugger.LogError("Error: No camera set! Trying to set " + aCamera);
				break;
		}
	}
	
	/// <summary>
	/// Returns the Unity Camera of the current type; for POV or any other type it logs and returns
	/// null.
	/// </summary>
	public Camera GetActiveCamera()
	{
		switch (currentCameraType)
		{
		case CameraType.OVERVIEW:
			return OverviewCamera.Camera;
		case CameraType.STRATEGIC:
			return StrategicCamera.Camera;
		case CameraType.ACTION:
			return ActionCamera.Camera;
		default:
			Debugger.LogError("ERROR: No camera set as active! currentCameraType " + currentCameraType);
			return null;
		}
	}
	
	public CameraType GetActiveCameraType()
	{
		return currentCameraType;
	}

	/// <summary>
	/// gamepadCameraType is POV from its initializer, and nothing in this class changes it.
	/// </summary>
	public CameraType GetActiveGamePadCameraType()
	{
		return gamepadCameraType;
	}


	
	public void PanTo(Vector3 absolutePosition, bool doImmediately)
	{
		// don't pan in actioncam
		if (currentCameraType != CameraType.ACTION) {
			GetCurrentCamera().PanTo(absolutePosition, doImmediately);
		}
	}
	
	public void RotateCamera(bool rotateLeft)
	{
		if (Combat.State != CombatState.Game)
			return;

		var currentPlayer = Combat.TurnController.GetCurrentPlayer();
		if (currentPlayer.Controller != UnitControllerType.Player)
			return;

		if (currentCameraType == CameraType.ACTION)
			return;
		
		// Example: rotateLeft true passes +90 to the camera, false passes −90.
		GetCurrentCamera().Rotate(rotateLeft?rotationAngle:(-1 * rotationAngle), false);
	}
	
	
	public void SetActionCameraViewProfile(int profile)
	{
		// Casts the integer straight to the enum and forwards it.
		SetActionCameraViewProfile((ActionCameraHandler.ViewProfile)profile);
	}
	
	public void SetActionCameraViewProfile(ActionCameraHandler.ViewProfile profile)
	{
		actionCamHandler.SetViewProfile(profile);		
	}

	/// <summary>
	/// Null for ACTION, POV and anything else, so callers must exclude those first.
	/// </summary>
	public BaseCamera GetCurrentCamera()
	{
		switch(currentCameraType) {
			case CameraType.OVERVIEW: return OverviewCamera;
			case CameraType.STRATEGIC: return StrategicCamera;
			default: return null;
		}
	}


	
	private void InitSubsciptions()
	{
		// Only Pan, PanTo and Zoom are routed to OnMessage; rotation comes through RotateCamera
		// calls instead.
		List<int> messages = new List<int>();
		messages.Add((int)InputManagerMessages.Pan);
		messages.Add((int)InputManagerMessages.PanTo);
		messages.Add((int)InputManagerMessages.Zoom);
		MessageBroker.Instance.AddSubscriber(InputManagerQueues.Default, this, messages);
	}
	
	private void RemoveSubsciptions()
	{
		MessageBroker.Instance.RemoveSubscriber(this);
		MessageBroker.Instance.RemoveSubscriber(actionCamHandler);
		MessageBroker.Instance.RemoveSubscriber(overviewCamHandler);
	}
	
	private void PanCamera(Vector2 aValue, CameraInputSender aSender)
	{
		// Input-driven pans default to immediate movement.
		PanCamera(aValue, aSender, true);
	}
	
	private void PanCamera(Vector2 aValue, CameraInputSender aSender, bool doImmediately)
	{
		// don't pan in actioncam
		if (currentCameraType == CameraType.ACTION) {
			return;
		}
		GetCurrentCamera().Pan(aValue, doImmediately);
		
	}
	
}
