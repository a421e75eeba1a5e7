/*
 * Owns the active input receiver for a battle. Awake picks touch input (IOSInput) on iPhone, on
 * Android or when standaloneModeIOSEditor is set, and gamepad input otherwise. Update and
 * LateUpdate forward to that receiver only while Combat.State is Game. It also answers the unit
 * switch messages and gates controls through ControlsEnabled and a delayed BlockSelector release.
 */
using System.Collections.Generic;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

public class InputManager : MonoBehaviour, IMessageSubscriber
{
	/// <summary>
	/// When true, touch input is chosen even outside mobile players.
	/// </summary>
	public readonly bool standaloneModeIOSEditor = false;

	private GamepadController pad;

	private static InputManager instance;

	private IInput inputReceiver;

	private bool controlsEnabled;

	private bool blockSelector;

	/// <summary>
	/// Frames left before a pending BlockSelector release takes effect; -1 means none is pending.
	/// </summary>
	private int discardFrameInput = -1;

	private bool mobileMode;

	private bool gamePadMode;

	public static InputManager Instance
	{
		get
		{
			return instance;
		}
	}

	public bool BlockSelector
	{
		get
		{
			return blockSelector;
		}
		set
		{
			// Setting false doesn't unblock at once: it starts a 10-frame countdown that Update
			// runs down, clearing blockSelector on the tenth frame, while setting true blocks
			// immediately and cancels any countdown.
			if (!value)
			{
				discardFrameInput = 10;
			}
			else
			{
				blockSelector = value;
				discardFrameInput = -1;
			}
		}
	}

	public IOSInput IOSInputReference { get; private set; }

	public bool MobileMode
	{
		get
		{
			return mobileMode;
		}
	}

	public bool GamePadMode
	{
		get
		{
			return gamePadMode;
		}
		set
		{
			gamePadMode = value;
		}
	}

	public bool ControlsEnabled
	{
		get
		{
			return controlsEnabled;
		}
	}

	private void Awake()
	{
		instance = this;
		// Only SwitchUnit and SwitchUnitBack are received on the default queue.
		MessageBroker.Instance.AddSubscriber(InputManagerQueues.Default, this, new List<int> { (int)InputManagerMessages.SwitchUnit, (int)InputManagerMessages.SwitchUnitBack });
		controlsEnabled = true;
		mobileMode = false;
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || standaloneModeIOSEditor)
		{
			Debug.Log("<color=green>Activating touch input.</color>");
			mobileMode = true;
			IOSInputReference = new IOSInput();
			inputReceiver = IOSInputReference;
			return;
		}
		Debug.Log("<color=green>Activating Gamepad input.</color>");
		// On touch platforms pad stays null, so every ClearPad call below is skipped.
		base.gameObject.AddComponent<GamepadController>();
		inputReceiver = new GamepadInput();
		pad = GamepadController.Instance;
	}

	protected void OnDestroy()
	{
		MessageBroker.Instance.RemoveSubscriber(this);
		instance = null;
	}

	/// <summary>
	/// The unit panels' Next and Previous: the player's next or previous unit becomes the current one.
	/// </summary>
	public void OnMessage(string queueName, Message message)
	{
		if (StateManager.State != GameStates.UserInput)
		{
			return;
		}
		// SwitchUnit asks for the next unit and SwitchUnitBack for the previous; a null result
		// leaves the selection unchanged.
		SHUnit unit = SHTurnController.Instance.GetNextUnit(message.Is(InputManagerMessages.SwitchUnit), false);
		if (unit != null)
		{
			ActionManager.Instance.PerformAction(new SelectUnitAction(unit));
		}
	}

	private void Update()
	{
		if (Combat.State == CombatState.Game)
		{
			if (inputReceiver == null)
			{
				Debug.LogError("Input receiver is null !");
				return;
			}
			if (blockSelector)
			{
				if (discardFrameInput > 0)
				{
					discardFrameInput--;
				}
				// When the countdown ends the selector is released and the pad state cleared;
				// inputReceiver.UpdateInput runs every frame either way.
				if (discardFrameInput == 0)
				{
					blockSelector = false;
					if (pad != null)
					{
						pad.ClearPad(ControllerDirector.Instance.CurrentController);
					}
				}
			}
			else
			{
				discardFrameInput = -1;
			}
			inputReceiver.UpdateInput();
		}
	}

	private void LateUpdate()
	{
		if (Combat.State == CombatState.Game)
		{
			if (inputReceiver == null)
			{
				Debug.LogError("Input receiver is null !");
				return;
			}
			inputReceiver.LateUpdateInput();
		}
	}

	public void EnableControls()
	{
		if (pad != null)
		{
			pad.ClearPad(ControllerDirector.Instance.CurrentController);
		}
		controlsEnabled = true;
		// The selector unblocks only after the 10-frame delay in BlockSelector.
		BlockSelector = false;
	}

	public void DisableControls()
	{
		if (pad != null)
		{
			pad.ClearPad(ControllerDirector.Instance.CurrentController);
		}
		controlsEnabled = false;
		BlockSelector = true;
	}
}
