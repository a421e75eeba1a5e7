/*
 * Plays a melee attack event. A non-unit or dormant unit target gets the object fight at a fixed
 * 0.4 scale. Any other target gets the melee fight and then the resolution, each awaited in turn,
 * and afterwards the finished message is posted.
 */
using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.Helpers;
using GarroTix.Core;

public class FAWeaponEventSubview : ActivateItemEventSubview {
	public override IEnumerator AnimateAttack (AttackEvent attackEvent)
	{
        if (!attackEvent.MainTarget.IsUnit() || (attackEvent.MainTarget.IsUnit() && attackEvent.MainTarget.Unit.Dormant)) {
            yield return EventManager.Instance.StartCoroutine(AnimationHelper.MeleeObjectFight(attackEvent, 0.4f));
        }else{
            // The death message is sent before the fight and the exit message after the
            // resolution. Both are sent only when the target was killed or defended, so they
            // always come as a pair.
            if (attackEvent.MainTarget.Killed || attackEvent.MainTarget.Defended) {
                ActionCameraHelper.SendDeathMessage(attackEvent);
            }
            yield return EventManager.Instance.StartCoroutine(AnimationHelper.MeleeFight(attackEvent));
            yield return EventManager.Instance.StartCoroutine(AnimationHelper.MeleeResolution(attackEvent));
            if (attackEvent.MainTarget.Killed || attackEvent.MainTarget.Defended) {
                ActionCameraHelper.SendExitMessage();
            }

        }
        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, attackEvent);
	}
}
