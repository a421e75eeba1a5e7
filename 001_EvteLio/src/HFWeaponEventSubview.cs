/*
 * Animates a flame weapon attack event and its two special forms, a zone flamed event and a move
 * burn. Per-target reactions run as parallel coroutines on the event manager, and the shared
 * targetsSync field counts how many are still running: each caller sets it, starts the coroutines
 * and polls every frame until ProcessTarget has brought it back to zero. The normal attack picks a
 * flame length from the distance to the target tile and reports through
 * AttackEventView.AttackFinished, while the zone form posts the finished message itself.
 * Confirmation tile changes highlight the flamer's affected tiles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;

public class HFWeaponEventSubview : ActivateItemEventSubview {
    /// <summary>
    /// Number of ProcessTarget coroutines still running for the current event. Each one decrements
    /// it exactly once at its end.
    /// </summary>
    private int targetsSync;
    public override IEnumerator AnimateAttack(AttackEvent attackEvent) {
        if (attackEvent.SpecialType == AttackEvent.SpecialAttackType.ZoneFlamed) {
            yield return EventManager.Instance.StartCoroutine(ProcessZoneFlamed(attackEvent));
            yield break;
        }
        if (attackEvent.MoveBurn) {
            yield return EventManager.Instance.StartCoroutine(ProcessMoveBurn(attackEvent));
            yield break;
        }

        // This box distance picks both the camera message and the flame length. More than 1 sends
        // the flamer message and 1 or less sends the death message. Below 5 is SHORT, 5 to 8 is
        // MEDIUM and 9 or more is LONG, so a distance of 6 gives MEDIUM.
        int dist = attackEvent.TargetTile.GetBoxDistance(attackEvent.Attacker.SafeTile);

        UnitManager um = UnitManager.GetInstance(attackEvent.Attacker);
        HFWeaponFX fx = um.WeaponManager.GetWeaponFX<HFWeaponFX>(attackEvent.Weapon);
        if (dist > 1) {
            ActionCameraHelper.SendFlamerMessage(attackEvent);
        }else{
            ActionCameraHelper.SendDeathMessage(attackEvent);
        }

        if (dist < 5) {
            fx.Activate(HFWeaponFX.FlameDistance.SHORT);
        } else if (dist < 9) {
            fx.Activate(HFWeaponFX.FlameDistance.MEDIUM);
        } else {
            fx.Activate(HFWeaponFX.FlameDistance.LONG);
        }
        float length = um.Animator.CrossFade(AnimationActions.Attack, 0, 0.2f, 1.0f).length;
        // Targets react halfway through the attack clip. The other half is waited out before
        // polling for targets still reacting.
        float beforeLength = length*0.5f;
        float afterLength = length - beforeLength;

        yield return new WaitForSeconds(beforeLength);

        // Reset before the loop so that the count matches only the coroutines started here.
        targetsSync = 0;
        int targetsKilled = 0;
        foreach (AttackTarget target in attackEvent.Targets) {
             if (target.IsUnit() ) {
                // Blips and dormant units are skipped before counting, so the wait below never
                // waits on them.
                if (target.Unit.ClassID == UnitClassID.Blip || target.Unit.Dormant) {
                    continue;
                }
                targetsSync++;

                if (target.Killed) {
                    targetsKilled++;
                }

                EventManager.Instance.StartCoroutine(this.ProcessTarget(target, fx));
            }
        }

        if (targetsKilled > 0) {
            VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.GenestealerKilled);
        }

        yield return new WaitForSeconds(afterLength);

        // Yielding a value waits one frame, so this loop polls until every started target
        // coroutine has decremented the counter.
        while (targetsSync > 0) {
            yield return 1;
        }
        AttackEventView.AttackFinished(attackEvent);
    }

    private IEnumerator ProcessMoveBurn(AttackEvent attackEvent) {
        // Only the main target reacts, with a null effect. A blip main target skips both the
        // reaction and the wait.
        if (attackEvent.MainTarget.Unit.ClassID != UnitClassID.Blip) {
            targetsSync = 1;
            EventManager.Instance.StartCoroutine(ProcessTarget(attackEvent.MainTarget, null));
            while(targetsSync > 0) {
                yield return 1;
            }
        }
    }


    private IEnumerator ProcessZoneFlamed(AttackEvent attackEvent) {
        GameManager.Instance.UpdateTileStateObjects();
        targetsSync = 0;
        int targetsKilled = 0;
        foreach (AttackTarget target in attackEvent.Targets) {
            if (target.IsUnit()) {
                if (target.Unit.ClassID == UnitClassID.Blip || target.Unit.Dormant) {
                    continue;
                }
                targetsSync++;

                if (target.Killed) {
                    targetsKilled++;
                }

                EventManager.Instance.StartCoroutine(this.ProcessTarget(target, null));
            }
        }

        if (targetsKilled > 0) {
            VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.GenestealerKilled);
        }

        while (targetsSync > 0) {
            yield return 1;
        }
        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, attackEvent);
    }

    private IEnumerator ProcessTarget(AttackTarget target, HFWeaponFX fx) {
        UnitManager targetUM = UnitManager.GetInstance(target.Unit);
        // Faction1 targets only wait a random 0.3 to 1.3 s. Any other faction is first hit with
        // the flame attack flag set in the hit data, then waits 0.2 to 0.7 s.
        if (target.Unit.Faction == UnitFaction.Faction1) {
            yield return new WaitForSeconds(UnityEngine.Random.value * 1.0f + 0.3f);
        } else {
            Hashtable data = new Hashtable();
            data[GenestealerHitHandler.FlameAttack] = true;
            targetUM.Hit(null, null, data);
            yield return new WaitForSeconds(UnityEngine.Random.value * 0.5f + 0.2f);
        }
        // A killed target plays the flame death and stops animating so its last pose holds. A
        // surviving Faction2 target dodges, has its burn deactivated and queues idle after the
        // dodge. Other surviving targets get no reaction.
        if (target.Killed) {
            float l = targetUM.Animator.CrossFade(AnimationActions.DeathByHF, 0, 0.2f, 1.0f).length;
            targetUM.Animator.Animate = false;
            yield return new WaitForSeconds(l);
        } else if (target.Unit.Faction == UnitFaction.Faction2) {
            float l = targetUM.Animator.CrossFadeQueued(AnimationActions.Dodge, 0.2f, QueueMode.PlayNow).length;
            targetUM.DeactivateBurn();
            targetUM.Animator.AnimateIdleQueued(0.4f, QueueMode.CompleteOthers);
            targetUM.Animator.SkipDefaultIdle();
            yield return new WaitForSeconds(l);
        }
        // Reached on every branch, which the callers' wait loops depend on.
        targetsSync--;
    }

    /// <summary>
    /// Casts the selected item to the flamer weapon and highlights the tiles it reports as affected
    /// from the hovered target tile.
    /// </summary>
    public override void ConfirmationTileChanged(SHUnitItem selectedUnitItem, ArrayList usableTiles, SHTileModel targetTile) {
        SHFlamerWeapon flamer = selectedUnitItem as SHFlamerWeapon;
        ArrayList selectedTiles = flamer.GetAffectedTiles(targetTile);
        ViewManager.Instance.SelectFlameRange(selectedTiles);
    }
}
