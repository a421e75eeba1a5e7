using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.Core;

/// <summary>
/// Murderous hurricane: the librarian casts, then the storm strikes every target at once; killed
/// targets die, survivors are left frozen where they stand. The psychic storm plays the same way
/// with its own death and survivor animations.
/// </summary>
public class MurderousHurricaneEventSubview : ActivateItemEventSubview {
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
                float l = targetUM.Animator.CrossFade(DeathAnimation, 0, 0.2f, 1.0f).length;
                targetUM.Animator.Animate = false;
                yield return new WaitForSeconds(l);
            } else {
                targetUM.transform.position = ViewManager.FarPosition;
            }
        } else {
            yield return Survive(targetUM, target);
        }
        targetsSync--;
    }

    protected virtual AnimationActions DeathAnimation {
        get { return AnimationActions.Death; }
    }

    /// <summary>
    /// A survivor is left frozen where it stands.
    /// </summary>
    protected virtual IEnumerator Survive(UnitManager targetUM, AttackTarget target) {
        if (target.Unit.ClassID != UnitClassID.Blip) {
            targetUM.Animator.AnimateIdle();
            targetUM.Animator.SkipDefaultIdle();
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Shows the area the hurricane would cover around the confirmed tile.
    /// </summary>
    public override void ConfirmationTileChanged(SHUnitItem selectedUnitItem, ArrayList usableTiles, SHTileModel targetTile) {
        ViewManager.Instance.SelectPsiAreaRange(MurderousHurricaneAction.GetAreaTiles(targetTile));
    }
}
