/*
 * Plays a melee attack event. Only a non-unit target takes the object fight at scale 0.4. Any unit
 * target, dormant or not, goes through the fight and then the resolution. Both paths post the
 * finished message when done.
 */
using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.Helpers;
using GarroTix.Core;

public class GSWeaponEventSubview : ActivateItemEventSubview {
	public override IEnumerator AnimateAttack (AttackEvent attackEvent)
	{
        if (!(attackEvent.MainTarget.IsUnit())) {
            yield return EventManager.Instance.StartCoroutine(AnimationHelper.MeleeObjectFight(attackEvent, 0.4f));
        }else{
            // Death and exit camera messages are paired, and both are sent only for a killed or
            // defended target.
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
