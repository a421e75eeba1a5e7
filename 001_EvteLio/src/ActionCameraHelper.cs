using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

/// <summary>
/// Tells the cameras what happens on the board: the action camera films kills, jams and heavy
/// fire from the attacker to the target, and the overview camera follows moves.
/// </summary>
public static class ActionCameraHelper
{
	private static void Send(CameraEventMessages message, CameraEvent camEvent)
	{
		MessageBroker.Instance.SendMessage(CameraEventQueues.Default, camEvent, message, camEvent);
	}

	private static Vector3 GetTilePosition(SHTileModel tile)
	{
		return GameManager.Instance.Grid.GetTile(tile.Id).GetObjectPosition();
	}

	/// <summary>
	/// A shot from the attacker's tile to the attacked tile. Specific clips are allowed when the
	/// main target dies.
	/// </summary>
	private static CameraEvent CreateAttackEvent(AttackEvent attackEvent)
	{
		CameraEvent camEvent = new CameraEvent();
		camEvent.Unit = attackEvent.Attacker;
		camEvent.SourcePosition = GetTilePosition(attackEvent.Attacker.SafeTile);
		camEvent.TargetPosition = GetTilePosition(attackEvent.TargetTile);
		camEvent.SpecificSituationsAllowed = attackEvent.MainTarget != null && attackEvent.MainTarget.Killed;
		return camEvent;
	}

	/// <summary>
	/// A kill is filmed by distance: side by side, across a corner, close by, or from afar.
	/// </summary>
	public static void SendDeathMessage(AttackEvent attackEvent)
	{
		SHTileModel from = attackEvent.Attacker.SafeTile;
		SHTileModel to = attackEvent.TargetTile;
		int di = Mathf.Abs(from.IPos - to.IPos);
		int dj = Mathf.Abs(from.JPos - to.JPos);
		CameraEventMessages message = CameraEventMessages.Kill;
		if (di + dj == 1)
		{
			message = CameraEventMessages.VeryCloseKill;
		}
		else if (di == 1 && dj == 1)
		{
			message = CameraEventMessages.DiagonalKill;
		}
		else if (to.GetBoxDistance(from) <= 3)
		{
			message = CameraEventMessages.KillClose;
		}
		Send(message, CreateAttackEvent(attackEvent));
	}

	public static void SendJamMessage(AttackEvent attackEvent)
	{
		Send(CameraEventMessages.Jam, CreateAttackEvent(attackEvent));
	}

	public static void SendFlamerMessage(AttackEvent attackEvent)
	{
		Send(CameraEventMessages.Flamer, CreateAttackEvent(attackEvent));
	}

	public static void SendAssaultCannonMessage(AttackEvent attackEvent)
	{
		Send(CameraEventMessages.AssaultCannon, CreateAttackEvent(attackEvent));
	}

	public static void SendAssaultCannonOverwatchMessage(AttackEvent attackEvent)
	{
		Send(CameraEventMessages.AssaultCannonOverwatch, CreateAttackEvent(attackEvent));
	}

	/// <summary>
	/// Back from the action camera to the overview.
	/// </summary>
	public static void SendExitMessage()
	{
		Send(CameraEventMessages.ExitActionCam, null);
	}

	/// <summary>
	/// The overview camera follows a unit moving from one point to another.
	/// </summary>
	public static void StartMoveCamera(SHUnit unit, Vector3 from, Vector3 to)
	{
		CameraEvent camEvent = new CameraEvent();
		camEvent.Unit = unit;
		camEvent.SourcePosition = from;
		camEvent.TargetPosition = to;
		camEvent.IsMove = true;
		Send(CameraEventMessages.Move, camEvent);
	}
}
