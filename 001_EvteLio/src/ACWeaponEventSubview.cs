/*
 * Plays the view side of a ranged attack event for one weapon type. An overwatch attack goes to
 * the attacker's overwatch handler. A usual attack runs as a coroutine on the event manager: it
 * crossfades the attacker into its attack clip, aims and starts the weapon effect, waits a share
 * of the clip before showing the hit, kill, dodge or door destruction, and then returns the
 * attacker to idle. When the event reports that the weapon exploded, the malfunction step plays
 * the explosion and kills or destroys each listed exploded target.
 */
using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;

public class ACWeaponEventSubview : ActivateItemEventSubview {
    /// <summary>
    /// Starts the chosen coroutine without waiting on it and ends at once, so the caller's
    /// enumeration completes before any animation plays. On the usual path, completion is signalled
    /// later through AttackEventView.AttackFinished.
    /// </summary>
    public override IEnumerator AnimateAttack(AttackEvent attackEvent) {
        if (!attackEvent.Overwatch) {
            EventManager.Instance.StartCoroutine(AnimateUsualAttack(attackEvent));
        } else {
            OverwatchHandler overwatchHandler = UnitManager.GetInstance(attackEvent.Attacker).OverwatchHandler;
            overwatchHandler.StartCoroutine(overwatchHandler.AnimateOverwatchAttack(attackEvent));
        }
        yield break;
    }

    private IEnumerator AnimateUsualAttack(AttackEvent attackEvent) {
        AttackTarget target = attackEvent.MainTarget;

        UnitManager um = UnitManager.GetInstance(attackEvent.Attacker);
        um.AutoFire.Interrupt();
        
        // The clip length drives every wait below: the hit is shown after a fraction of it, and
        // the remainder is waited out afterwards.
        float length = um.Animator.CrossFade(AnimationActions.Attack, 0, 0.2f, 1.0f).length;
        float beforeLength = 0;

        ACWeaponFX fx = um.WeaponManager.GetWeaponFX<ACWeaponFX>(attackEvent.Weapon);
        fx.SetTarget(target);
        fx.Activate(2, 2.5f);
        
        // With no target the full clip plays and the attack is reported finished before any
        // malfunction is shown. The targeted path shows the malfunction first and reports finished
        // after it.
        if (target == null){
            yield return new WaitForSeconds(length);
        
            um.Animator.AnimateIdle();
            um.Animator.SkipDefaultIdle();
            AttackEventView.AttackFinished(attackEvent);
            if (attackEvent.Exploded) {
                ProcessMalfunction(attackEvent);
                yield return new WaitForSeconds(4.0f);
            }
            yield break;
        }

        if (target.IsUnit() && target.Killed) {
            ActionCameraHelper.SendAssaultCannonMessage(attackEvent);
        }

        // A killed unit is hit at 40 percent of the clip and a surviving unit at 20 percent. A
        // door target keeps beforeLength at 0 and uses its own timing below. For a 2 second clip,
        // a kill waits 0.8 s before the hit and 1.2 s after it.
        if (target.IsUnit()) {
            if (target.Killed) {
                beforeLength = length*0.4f;
            } else {
                beforeLength = length*0.2f;
            }
        }
        float afterLength = length - beforeLength;

        yield return new WaitForSeconds(beforeLength);

        if (target.IsUnit()) {
            UnitManager targetUM = UnitManager.GetInstance(target.Unit);
            if (target.Killed) {
                // Blip targets get no hit reaction, but the full clip is still waited out.
                if (target.Unit.ClassID != UnitClassID.Blip) {
                    targetUM.Hit(attackEvent.Attacker, attackEvent.Weapon);
                }
                yield return new WaitForSeconds(afterLength);
                um.Animator.AnimateIdle();
                um.Animator.SkipDefaultIdle();
                VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.GenestealerKilled);
            } else {
                // Only a non-blip, non-dormant unit dodges. The dodge is queued to play now, and
                // the idle is queued to follow once it completes. The weapon effect shows the miss
                // at the target tile in every case.
                if (target.Unit.ClassID != UnitClassID.Blip && !target.Unit.Dormant) {
                    targetUM.Animator.CrossFadeQueued(AnimationActions.Dodge, 0.2f, QueueMode.PlayNow);
                    targetUM.Animator.CrossFadeQueued(AnimationActions.Los_Idle, 0.4f, QueueMode.CompleteOthers);
                    targetUM.Animator.SkipDefaultIdle();
                }
                fx.Miss(attackEvent.TargetTile);
                yield return new WaitForSeconds(afterLength);
                um.Animator.AnimateIdle(); 
                um.Animator.SkipDefaultIdle();
            }
        } else {
            if (target.Killed) {
                // A destroyed door breaks at 70 percent of the clip and the voice over plays after
                // the remaining 30 percent, so the total wait still equals one clip length.
                yield return new WaitForSeconds(length*0.7f);
                DoorComp doorView = SceneManager.Instance.IDManager.GetObject(target.Door.ClientID) as DoorComp;
                doorView.PlayDestroy();
                yield return new WaitForSeconds(length*0.3f);
                VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.DoorDestroyed);
            } else {
                 yield return new WaitForSeconds(length);
            }
            um.Animator.AnimateIdle();
            um.Animator.SkipDefaultIdle();
        }
        // The 4 second wait gives the explosion time to play before the effect target is cleared
        // and the attack is reported finished.
        if (attackEvent.Exploded) {
            ProcessMalfunction(attackEvent);

            yield return new WaitForSeconds(4.0f);
        }
        fx.ClearTarget();
        AttackEventView.AttackFinished(attackEvent);
    }

    /// <summary>
    /// Needs only the event: it looks up the attacker's weapon effect again. Exploded unit targets
    /// are crossfaded to death and their animator is stopped so the pose holds. Any other target is
    /// treated as a door, and its view plays its destruction.
    /// </summary>
    public static void ProcessMalfunction(AttackEvent attackEvent) {
        UnitManager um = UnitManager.GetInstance(attackEvent.Attacker);
        ACWeaponFX fx = um.WeaponManager.GetWeaponFX<ACWeaponFX>(attackEvent.Weapon);

        fx.Explode();
        
        foreach (AttackTarget target in attackEvent.ExplodedTargets) {
            if (target.IsUnit()) {
                UnitManager targetUM = UnitManager.GetInstance(target.Unit);
                targetUM.Animator.CrossFade(AnimationActions.Death, 0, 0.2f, 1.0f);
                targetUM.Animator.Animate = false;
            } else {
                DoorComp doorView = SceneManager.Instance.IDManager.GetObject(target.Door.ClientID) as DoorComp;
                doorView.PlayDestroy();
            }
        }
    }
}
