using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.Core;

/// <summary>
/// Psychic storm: the librarian casts, then a storm effect strikes every target at once; killed
/// targets die burning, survivors dodge.
/// </summary>
public class PsychicStormEventSubview : ActivateItemEventSubview {
    private int targetsSync;

    public override IEnumerator AnimateAttack(AttackEvent attackEvent) {
        UnitManager um = UnitManager.GetInstance(attackEvent.Attacker);
        float length = um.Animator.CrossFade(AnimationActions.Psi, 0, 0.2f, 1.0f).length;
        yield return new WaitForSeconds(length);
        um.Animator.AnimateIdle();

        targetsSync = 0;
        int targetsKilled = 0;
        foreach (AttackTarget target in attackEvent.Targets) {
            if (!target.IsUnit()) {
                continue;
            }
            if (target.Killed) {
                targetsKilled++;
            }
            targetsSync++;
            EventManager.Instance.StartCoroutine(ProcessTarget(target));
        }

        if (targetsKilled > 0) {
            VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.GenestealerKilled);
        }

        while (targetsSync > 0) {
            yield return 1;
        }
        ViewManager.Instance.ClearPsiAreaRange();
        MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, attackEvent);
    }

    private IEnumerator ProcessTarget(AttackTarget target) {
        UnitManager targetUM = UnitManager.GetInstance(target.Unit);
        GameObject fx = (GameObject)GameObject.Instantiate(ViewManager.Instance.psychicStormPrefab);
        fx.transform.position = targetUM.transform.position;
        GameObject.Destroy(fx, 2);

        if (target.Killed) {
            if (target.Unit.ClassID != UnitClassID.Blip) {
                float l = targetUM.Animator.CrossFade(AnimationActions.DeathByHF, 0, 0.2f, 1.0f).length;
                targetUM.Animator.Animate = false;
                yield return new WaitForSeconds(l);
            } else {
                targetUM.transform.position = ViewManager.FarPosition;
            }
        } else if (target.Unit.ClassID != UnitClassID.Blip && !target.Unit.Dormant) {
            float l = targetUM.Animator.CrossFadeQueued(AnimationActions.Dodge, 0.2f, QueueMode.PlayNow).length;
            targetUM.Animator.AnimateIdleQueued(0.4f, QueueMode.CompleteOthers);
            targetUM.Animator.SkipDefaultIdle();
            yield return new WaitForSeconds(l);
        }
        targetsSync--;
    }

    /// <summary>
    /// Shows the area the storm would cover around the confirmed tile.
    /// </summary>
    public override void ConfirmationTileChanged(SHUnitItem selectedUnitItem, ArrayList usableTiles, SHTileModel targetTile) {
        ViewManager.Instance.SelectPsiAreaRange(MurderousHurricaneAction.GetAreaTiles(targetTile));
    }
}
