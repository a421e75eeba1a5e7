/*
 * Animates a chained lightning attack. The attacker first plays its psi clip. Then, for each unit
 * target in order, a bolt is drawn from the previous link to that target, the target's reaction
 * starts in parallel, and the chain holds for one second before removing the bolt and moving on.
 * Non-unit targets are passed over. After the chain, a kill voice over plays if any target died,
 * and the event is reported finished without waiting for the last reactions to end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;

public class LivingLightningEventSubview : ActivateItemEventSubview{
    public override IEnumerator AnimateAttack(AttackEvent attackEvent) {
		UnitManager unitManager = UnitManager.GetInstance(attackEvent.Attacker);
        
        float length = unitManager.Animator.CrossFade(AnimationActions.Psi, 0, 0.2f, 1.0f).length;
        
        yield return new WaitForSeconds(length);

        // The start of the current link. After each link it becomes that link's target, so the
        // next bolt starts where the last one ended.
        UnitManager startUnitManager = unitManager;

        int targetsKilled = 0;

        foreach (AttackTarget target in attackEvent.Targets) {
            if(!target.IsUnit()) {
            }else{
                if (target.Killed) {
                    targetsKilled++;
                }

                UnitManager targetUM = UnitManager.GetInstance(target.Unit);

                GameObject boltObject = (GameObject)GameObject.Instantiate(ViewManager.Instance.lightingBoltPrefab);
                LigthningBolt bolt = boltObject.GetComponent<LigthningBolt>();
                float distance = Vector3.Distance(startUnitManager.transform.position, targetUM.transform.position);
                // The bolt is laid from the start position along the distance between the two
                // units, turned by the view angle of the tile direction from the target to the
                // start.
                float angle = ViewHelper.GetViewAngle(targetUM.Unit.SafeTile.GetAngleTo(startUnitManager.Unit.SafeTile));
                bolt.Init(startUnitManager.transform.position, distance, angle);
                startUnitManager = targetUM;
                EventManager.Instance.StartCoroutine(ProcessTarget(target, targetUM));
                // Each link holds for one second, so three unit targets add three seconds after
                // the psi clip.
                yield return new WaitForSeconds(1);
                GameObject.Destroy(boltObject);
            }
        }

        if (targetsKilled > 0) {
            VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.GenestealerKilled);
        }

        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, attackEvent);
    }

    /// <summary>
    /// A storm effect is placed on the target and destroyed after 2 seconds in both outcomes.
    /// </summary>
    private IEnumerator ProcessTarget(AttackTarget target, UnitManager targetUM) {
        GameObject fx = (GameObject) GameObject.Instantiate(ViewManager.Instance.psychicStormPrefab);
        fx.transform.position = targetUM.transform.position;

        if (target.Killed) {
            GameObject.Destroy(fx, 2);
            if (target.Unit.ClassID != UnitClassID.Blip) {
                float l = targetUM.Animator.CrossFade(AnimationActions.DeathByHF, 0, 0.2f, 1.0f).length;
                targetUM.Animator.Animate = false;
                yield return new WaitForSeconds(l);
            }else{
                // A killed blip is not animated; instead its view is moved to
                // ViewManager.FarPosition.
                targetUM.transform.position = ViewManager.FarPosition;
            }
        } else {
            GameObject.Destroy(fx, 2);
            // Blips and dormant survivors show nothing beyond the storm effect.
            if (target.Unit.ClassID != UnitClassID.Blip && !target.Unit.Dormant) {
                float l = targetUM.Animator.CrossFadeQueued(AnimationActions.Dodge, 0.2f, QueueMode.PlayNow).length;
                targetUM.Animator.AnimateIdleQueued(0.4f, QueueMode.CompleteOthers);
                targetUM.Animator.SkipDefaultIdle();
                yield return new WaitForSeconds(l);
            }
        }
        yield break;
    }
}
