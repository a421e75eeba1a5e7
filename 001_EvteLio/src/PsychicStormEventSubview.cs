using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Psychic storm: played as the murderous hurricane, but killed targets die burning and
/// survivors dodge.
/// </summary>
public class PsychicStormEventSubview : MurderousHurricaneEventSubview {
    protected override AnimationActions DeathAnimation {
        get { return AnimationActions.DeathByHF; }
    }

    protected override IEnumerator Survive(UnitManager targetUM, AttackTarget target) {
        if (target.Unit.ClassID != UnitClassID.Blip && !target.Unit.Dormant) {
            float l = targetUM.Animator.CrossFadeQueued(AnimationActions.Dodge, 0.2f, QueueMode.PlayNow).length;
            targetUM.Animator.AnimateIdleQueued(0.4f, QueueMode.CompleteOthers);
            targetUM.Animator.SkipDefaultIdle();
            yield return new WaitForSeconds(l);
        }
    }
}
