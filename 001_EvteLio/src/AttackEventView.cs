using System.Collections;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.Helpers;
using UnityEngine;

/// <summary>
/// Plays an attack through the subview of its weapon family: the one the event names, else the
/// one named after the weapon's short name ("AC" is ACWeaponEventSubview), the aliens' claws, the
/// overwatch fire of the other ranged weapons, or a plain melee fight.
/// </summary>
public class AttackEventView : EventView
{
	public override void HandleEvent(IAction action, IResultEvent e)
	{
		AttackEvent attackEvent = e as AttackEvent;
		ActivateItemEventSubview subview = GetSubview(attackEvent);

		if (subview != null)
		{
			EventManager.Instance.StartCoroutine(subview.AnimateAttack(attackEvent));
		}
		else if (!attackEvent.CloseAttack)
		{
			OverwatchHandler handler = UnitManager.GetInstance(attackEvent.Attacker).OverwatchHandler;
			handler.StartCoroutine(handler.AnimateOverwatchAttack(attackEvent));
		}
		else
		{
			EventManager.Instance.StartCoroutine(AnimateMelee(attackEvent));
		}
	}

	private ActivateItemEventSubview GetSubview(AttackEvent attackEvent)
	{
		if (!string.IsNullOrEmpty(attackEvent.HandlerClass))
		{
			return EventManager.Instance.GetSubview(attackEvent.HandlerClass);
		}
		if (attackEvent.Attacker.Faction != UnitFaction.Faction1)
		{
			return EventManager.Instance.GetSubview<GSWeaponEventSubview>();
		}
		if (attackEvent.Weapon == null)
		{
			return null;
		}
		return EventManager.Instance.GetSubview(attackEvent.Weapon.GetShortName() + "WeaponEventSubview");
	}

	private IEnumerator AnimateMelee(AttackEvent attackEvent)
	{
		if (!attackEvent.MainTarget.IsUnit() || attackEvent.MainTarget.Unit.Dormant)
		{
			yield return EventManager.Instance.StartCoroutine(AnimationHelper.MeleeObjectFight(attackEvent, 0.4f));
		}
		else
		{
			if (attackEvent.MainTarget.Killed || attackEvent.MainTarget.Defended)
			{
				ActionCameraHelper.SendDeathMessage(attackEvent);
			}
			yield return EventManager.Instance.StartCoroutine(AnimationHelper.MeleeFight(attackEvent));
			yield return EventManager.Instance.StartCoroutine(AnimationHelper.MeleeResolution(attackEvent));
			if (attackEvent.MainTarget.Killed || attackEvent.MainTarget.Defended)
			{
				ActionCameraHelper.SendExitMessage();
			}
		}
		AttackFinished(attackEvent);
	}

	/// <summary>
	/// Called by the subviews when their attack has played out.
	/// </summary>
	public static void AttackFinished(AttackEvent attackEvent)
	{
		MessageBroker.Instance.SendMessage(CombatViewQueues.Default, attackEvent, CombatViewMessages.EventProcessingFinished, attackEvent);
	}
}
