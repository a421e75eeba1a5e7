using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.SaveGameSystem;
using UnityEngine;

/// <summary>
/// Process-wide set-up shared by the menus, the game and the editor. InitGlobal may run many times;
/// queues are created once and the save system ignores a second Init.
/// </summary>
public class GameController
{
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
