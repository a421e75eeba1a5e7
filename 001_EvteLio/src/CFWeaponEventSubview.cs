/*
 * Plays a melee attack event. A non-unit or dormant unit target gets the object fight at a random
 * speed scale. Any other target gets the melee fight followed by the resolution, with action
 * camera death and exit messages around them when the target was killed or defended. Both paths
 * post the finished message on the default combat view queue.
 */
using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.Helpers;
using GarroTix.Core;

public class CFWeaponEventSubview : ActivateItemEventSubview {
    public override IEnumerator AnimateAttack(AttackEvent attackEvent) {

        if (!attackEvent.MainTarget.IsUnit() || (attackEvent.MainTarget.IsUnit() && attackEvent.MainTarget.Unit.Dormant)) {
            // A random time from 1.17 to 3.26 is divided by 6, giving a scale of about 0.195 to
            // 0.543.
            float time = Random.Range(1.17f, 3.26f);
            float scale = time / 6;
            yield return EventManager.Instance.StartCoroutine(AnimationHelper.MeleeObjectFight(attackEvent, scale));
        }else{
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
