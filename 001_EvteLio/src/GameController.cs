using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.SaveGameSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.SpaceHulk.Serialization;
using UnityEngine;

/// <summary>
/// Process-wide set-up shared by the menus, the game and the editor. InitGlobal may run many times;
/// queues are created once and the save system ignores a second Init.
/// </summary>
public class GameController
{
	private static readonly GameController instance = new GameController();

	public static GameController Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// The model saved before the last undoable action; null when there is nothing to undo.
	/// </summary>
	public byte[] UndoState { get; private set; }

	/// <summary>
	/// Called before an action is performed: an undoable action keeps the model as it is now, any
	/// other ends what can be undone.
	/// </summary>
	public void RecordUndoState(IAction action)
	{
		BaseAction baseAction = action as BaseAction;
		UndoState = baseAction != null && baseAction.IsUndoable() ? SHSerializer.SaveModel(false) : null;
	}

	/// <summary>
	/// Puts the model back as it was before the last undoable action and shows it again.
	/// </summary>
	public void UndoAction()
	{
		SHModel model = SHSerializer.LoadModel(UndoState);
		UndoState = null;
		Combat.Model = model;
		model.HardLoadAfterDeserialization();
		Manager.MissionControlManager.Deserialize(model.MissionControlData);
		GameManager.Reload();
	}

	/// <summary>
	/// Creates every message queue the game sends on, enables the broker, starts the user save with
	/// the progress controller and points level loading at the level resources.
	/// </summary>
	public static void InitGlobal()
	{
		MessageBroker broker = MessageBroker.Instance;

		broker.CreateQueue(CombatViewQueues.Default);
		broker.CreateQueue(CombatViewQueues.NetworkViewQueue);
		broker.CreateQueue(CombatViewQueues.PurchaseQueue);
		broker.CreateQueue(CombatViewQueues.MultiplayerQueue);
		broker.CreateQueue(InputManagerQueues.Default);
		broker.CreateQueue(InputManagerQueues.GUIQueue);
		broker.CreateQueue(CameraEventQueues.Default);
		broker.CreateQueue(SystemQueues.SystemMessages);
		broker.CreateQueue(SystemQueues.NetworkMessages);
		broker.CreateQueue(SystemQueues.CombatMessages);
		broker.CreateQueue(SystemQueues.StatMessages);
		broker.CreateQueue(GAQueues.Trackers);

		broker.Enabled = true;

		SaveGameSystem.Instance.Init(new ProgressSaveController(), SaveGameSystem.Instance.GameAcronym);

		if (LevelStorage.DataSource == null)
		{
			LevelStorage.DataSource = new LevelDataSource();
		}
	}

	/// <summary>
	/// Frees what the previous scene left behind before the next one loads.
	/// </summary>
	public static void CleanMemory()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
