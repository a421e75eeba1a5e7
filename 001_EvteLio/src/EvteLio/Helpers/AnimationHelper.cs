using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace EvteLio.Helpers
{
    public static class AnimationHelper
    {
        /// <summary>
        /// Adds an event at the clip's end that calls handler with eventName, unless the clip
        /// already has that event there. By default it raises "AnimationEnd" to OnAnimationEvent.
        /// </summary>
        public static void AddEndEvent(this AnimationClip clip, string eventName = "AnimationEnd", string handler = "OnAnimationEvent")
        {
            foreach (AnimationEvent existing in clip.events)
            {
                if (existing.functionName == handler && existing.stringParameter == eventName && existing.time == clip.length)
                {
                    return;
                }
            }

            AnimationEvent endEvent = new AnimationEvent();
            endEvent.time = clip.length;
            endEvent.functionName = handler;
            endEvent.stringParameter = eventName;
            clip.AddEvent(endEvent);
        }

        /// <summary>
        /// The attacker and a defender that is awake face each other and strike together; ends
        /// when the longer strike has played.
        /// </summary>
        public static IEnumerator MeleeFight(AttackEvent attackEvent)
        {
            UnitManager attacker = UnitManager.GetInstance(attackEvent.Attacker);
            float length = attacker.Animator.CrossFade(AnimationActions.CloseAttack, 0, 0.2f, 1.0f).length;

            SHUnit defenderUnit = attackEvent.MainTarget.Unit;
            if (defenderUnit != attackEvent.Attacker && !defenderUnit.Dormant && defenderUnit.ClassID != UnitClassID.Blip)
            {
                UnitManager defender = UnitManager.GetInstance(defenderUnit);
                length = Mathf.Max(length, defender.Animator.CrossFade(AnimationActions.CloseAttack, 0, 0.2f, 1.0f).length);
            }
            yield return new WaitForSeconds(length);
        }

        /// <summary>
        /// The outcome of a close fight: killed units fall, a survivor turned toward the attacker
        /// plays the turn, and the others go back to idle.
        /// </summary>
        public static IEnumerator MeleeResolution(AttackEvent attackEvent)
        {
            bool attackerKilled = false;
            float deathLength = 0f;
            foreach (AttackTarget target in attackEvent.Targets)
            {
                if (!target.IsUnit())
                {
                    continue;
                }
                UnitManager um = UnitManager.GetInstance(target.Unit);
                if (target.Killed)
                {
                    attackerKilled |= target.Unit == attackEvent.Attacker;
                    SHUnit killer = target.Unit == attackEvent.Attacker ? attackEvent.MainTarget.Unit : attackEvent.Attacker;
                    um.Hit(killer, attackEvent.Weapon);
                    deathLength = Mathf.Max(deathLength, um.Animator.CrossFade(AnimationActions.Death, 0, 0.2f, 1.0f).length);
                    um.Animator.Animate = false;
                }
                else if (target.TurnType != TurnType.None)
                {
                    yield return EventManager.Instance.StartCoroutine(TurnUnitEventView.TurnCoroutine(um, target.TurnType, target.StartDirection));
                }
                else
                {
                    um.Animator.AnimateIdle();
                }
            }
            if (!attackerKilled)
            {
                UnitManager.GetInstance(attackEvent.Attacker).Animator.AnimateIdle();
            }
            yield return new WaitForSeconds(deathLength);
        }

        /// <summary>
        /// A strike at a door, an object or a dormant unit: the hit lands at hitTime of the strike
        /// (0 to 1) and the rest of the strike plays after it.
        /// </summary>
        public static IEnumerator MeleeObjectFight(AttackEvent attackEvent, float hitTime)
        {
            UnitManager attacker = UnitManager.GetInstance(attackEvent.Attacker);
            float length = attacker.Animator.CrossFade(AnimationActions.CloseAttack, 0, 0.2f, 1.0f).length;
            yield return new WaitForSeconds(length * hitTime);

            AttackTarget target = attackEvent.MainTarget;
            if (target.Killed)
            {
                if (target.IsUnit())
                {
                    UnitManager um = UnitManager.GetInstance(target.Unit);
                    um.Hit(attackEvent.Attacker, attackEvent.Weapon);
                    um.Death();
                }
                else if (target.IsDoor())
                {
                    DoorComp doorView = SceneManager.Instance.IDManager.GetObject(target.Door.ClientID) as DoorComp;
                    doorView.PlayDestroy();
                }
            }
            yield return new WaitForSeconds(length * (1f - hitTime));
            attacker.Animator.AnimateIdle();
        }
    }
}
