/*
 * Plays the overwatch shot of a unit and its result: a kill, a jam, a weapon explosion or a miss.
 * AnimateOverwatchAttack chooses the branch, waits until PlayingAnimation turns false, and then
 * posts EventProcessingFinished. The firing animation and weapon effects run on a countdown that
 * AutoDisableOverwatch ends. Further shots only reset that countdown, so overlapping events extend
 * one continuous firing pose. Init must run first so unitManager is set.
 */
using System.Collections;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

public class OverwatchHandler : MonoBehaviour {
	private UnitManager unitManager;
	/// <summary>
	/// Guard flags that reject a second run of the same sequence on this unit. Interrupt clears
	/// them all.
	/// </summary>
	private bool playingKill = false;
	private bool playingJam = false;
	private bool playingExplosion = false;
	private bool playingAnimation = false;
	private float currentOverwatchTime;

	private SBWeaponFX sbFX;
	private ACWeaponFX acFX;

	private readonly float overwatchAnimationTimeSB = 1.5f;
	private readonly float overwatchAnimationTimeAC = 4.0f;
	private readonly float beforeJamTime = 1f;
	private readonly float beforeExplosionTime = 3f;
	private readonly float beforeKillTime = 0.8f;

	/// <summary>
	/// playingExplosion is not part of this check, so an explosion sequence does not by itself hold
	/// back the finished message.
	/// </summary>
	public bool PlayingAnimation {
		get {
			return playingAnimation || playingKill || playingJam;
		}
	}

	public void Init() {
		unitManager = GetComponent<UnitManager>();
	}

	public IEnumerator ExecuteKill(AttackEvent attackEvent) {
		if (playingKill) {
			Debug.LogError("Kill is called twice on the same unit. Check the code ! Unit: " + unitManager.Unit.Dump());
			yield break;
		}

		playingKill = true;

		StartOverwatchAnimation(attackEvent.TargetTile);
		AttackTarget target = attackEvent.MainTarget;
		UnitManager targetUM = null;

		// targetUM stays null for a door. It is only used inside the IsUnit branches below.
		if (target.IsUnit()) {
			targetUM = UnitManager.GetInstance(target.Unit);
		}
		if (target.IsUnit()) {
			SHWeapon weapon = unitManager.Unit.GetOverwatchWeapon();

			if (weapon.Id == WeaponKitID.AssaultCannon.ToString()) {
				ActionCameraHelper.SendAssaultCannonOverwatchMessage(attackEvent);
			} else {
				ActionCameraHelper.SendDeathMessage(attackEvent);
			}
		}

		yield return new WaitForSeconds(beforeKillTime);

		if (target.IsUnit()) {
			// If the target's animator is not animating, no hit or death is played for it.
			if (targetUM.Animator.Animate) {
				GSMoveHandler moveHandler = targetUM.GSMove;

				moveHandler.InterruptMovement();

				if (attackEvent.Weapon.Id == WeaponKitID.AssaultCannon.ToString()) {
					targetUM.Hit(attackEvent.Attacker, attackEvent.Weapon);
					// Assault cannon hits use a fixed 3.16 s wait instead of a death clip's
					// length.
					yield return new WaitForSeconds(3.16f);
				} else {
					float deathLength = targetUM.Animator.CrossFade(AnimationActions.DeathBySB).length;

					int rnd = unitManager.Animator.ChoosenVariant;
					targetUM.Animator.Animate = false;

					Hashtable hitData = new Hashtable();

					// When this unit's animator reports variant 2, the HeadExplodes flag asks
					// GenestealerHitHandler for a head burst instead of plain blood.
					if (rnd == 2) {
						// Do headExplosion anim here

						hitData[GenestealerHitHandler.HeadExplodes] = true;
						targetUM.Hit(attackEvent.Attacker, attackEvent.Weapon, hitData);

					} else {
						targetUM.Hit(attackEvent.Attacker, attackEvent.Weapon, hitData);
					}

					yield return new WaitForSeconds(deathLength);
				}
			}
		} else {
			// Is door
			DoorComp doorView = SceneManager.Instance.IDManager.GetObject(attackEvent.MainTarget.Door.ClientID) as DoorComp;
			doorView.PlayDestroy();
		}

		// A jam takes precedence, so an event flagged both jammed and exploded only plays the jam.
		if (attackEvent.Jammed) {
			yield return StartCoroutine(ProcessJam());
		} else if (attackEvent.Exploded) {
			yield return StartCoroutine(ProcessExplosion(attackEvent));
		}

		playingKill = false;
	}

	public IEnumerator ExecuteMiss(AttackEvent attackEvent) {

		StartOverwatchAnimation(attackEvent.TargetTile);

		yield return new WaitForSeconds(0.7f);
		MissFX(attackEvent.TargetTile);
	}

	public IEnumerator ExecuteJam(AttackEvent attackEvent, bool actionCamera) {
		if (playingJam) {
			yield break;
		}

		playingJam = true;

		if (actionCamera) {
			ActionCameraHelper.SendJamMessage(attackEvent);
		}

		StartOverwatchAnimation(attackEvent.TargetTile);

		yield return new WaitForSeconds(beforeJamTime);
		StopOverwatchAnimation();

		yield return StartCoroutine(ProcessJam());

		playingJam = false;
	}

	public IEnumerator ExecuteExplosion(AttackEvent attackEvent) {
		if (playingExplosion) {
			Debug.LogError("Explosion is called twice on the same unit. Check the code ! Unit: " + unitManager.Unit.Dump());
			yield break;
		}

		playingExplosion = true;

		ActionCameraHelper.SendJamMessage(attackEvent);
		StartOverwatchAnimation(attackEvent.TargetTile);

		yield return StartCoroutine(ProcessExplosion(attackEvent));

		playingExplosion = false;
	}

	public IEnumerator AnimateOverwatchAttack(AttackEvent attackEvent) {
		// A kill is checked first. A null MainTarget falls through to the explosion, jam and miss
		// checks.
		if (attackEvent.MainTarget != null && attackEvent.MainTarget.Killed) {
			yield return StartCoroutine(ExecuteKill(attackEvent));
		} else if (attackEvent.Exploded) {
			yield return StartCoroutine(ExecuteExplosion(attackEvent));
		} else if (attackEvent.Jammed) {
			yield return StartCoroutine(ExecuteJam(attackEvent, true));
		} else {
			yield return StartCoroutine(ExecuteMiss(attackEvent));
		}

		// Waits frame by frame until the kill, jam and firing animation have all stopped before
		// reporting the event as done.
		while (PlayingAnimation) {
			yield return 1;
		}

		MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, attackEvent);
	}

	/// <summary>
	/// Stops every coroutine on this component, including AutoDisableOverwatch and any sequence
	/// still running. The flags are reset by hand, so a later event can start again.
	/// </summary>
	public void Interrupt() {
		StopOverwatchAnimation();
		StopAllCoroutines();
		playingKill = false;
		playingJam = false;
		playingExplosion = false;
	}

	private IEnumerator ProcessJam() {
		VoiceOverAudioManager.Instance.PlayRandomVoiceOver(VoiceOverAudioManager.VoiceOverType.BolterJam);
		yield return new WaitForSeconds(1.5f);
	}

	private IEnumerator ProcessExplosion(AttackEvent attackEvent) {
		yield return new WaitForSeconds(beforeExplosionTime);

		ACWeaponEventSubview.ProcessMalfunction(attackEvent);
		yield return new WaitForSeconds(3f);
	}

	private void StartOverwatchAnimation(SHTileModel targetTile) {
		UnitAnimation anim = unitManager.Animator;

		// Only the first call starts the pose, the effects and the countdown. A call during firing
		// just refills the timer, for example back to 1.5 s for a storm bolter.
		if (!playingAnimation) {
			anim.CrossFade(AnimationActions.OverwatchAttack);
			StartWeaponFX(unitManager);

			playingAnimation = true;
			currentOverwatchTime = GetOverwatchAnimationTime();
			// Started by name so that StopOverwatchAnimation can stop it by the same name.
			StartCoroutine("AutoDisableOverwatch");
		} else {
			currentOverwatchTime = GetOverwatchAnimationTime();
		}
	}

	/// <summary>
	/// A storm bolter fires for 1.5 s. Any other overwatch weapon gets the 4 s assault-cannon
	/// duration.
	/// </summary>
	private float GetOverwatchAnimationTime() {
		if (unitManager.Unit.GetOverwatchWeapon().Id == WeaponKitID.StormBolter.ToString()) {
			return overwatchAnimationTimeSB;
		}

		return overwatchAnimationTimeAC;
	}

	private void StopOverwatchAnimation() {
		if (!playingAnimation) {
			return;
		}
		StopCoroutine("AutoDisableOverwatch");
		StopWeaponFX(unitManager);

		unitManager.Animator.AnimateIdle();
		unitManager.Animator.SkipDefaultIdle();

		playingAnimation = false;
	}

	private void InitFX() {
		// The effect is looked up once and then reused. If the weapon is neither a storm bolter
		// nor an assault cannon, both stay null and the lookup repeats, logging an error, on every
		// call.
		if (sbFX != null || acFX != null) {
			return;
		}

		SHWeapon weapon = unitManager.Unit.GetOverwatchWeapon();

		if (weapon.Id == WeaponKitID.StormBolter.ToString()) {
			sbFX = unitManager.WeaponManager.GetWeaponFX<SBWeaponFX>(weapon);
		} else if (weapon.Id == WeaponKitID.AssaultCannon.ToString()) {
			acFX = unitManager.WeaponManager.GetWeaponFX<ACWeaponFX>(weapon);
		} else {
			Debug.LogError("This weapon cannot be used with overwatch mode: " + weapon.Id);
		}
	}

	private void StartWeaponFX(UnitManager unitManager) {
		InitFX();
		if (sbFX != null) {
			sbFX.ActivateOverwatch();
		}
		if (acFX != null) {
			acFX.ActivateOverwatch();
		}
	}

	private void MissFX(SHTileModel tile) {
		InitFX();
		if (sbFX != null) {
			sbFX.Miss(tile);
		}
		if (acFX != null) {
			acFX.Miss(tile);
		}
	}

	private void StopWeaponFX(UnitManager unitManager) {
		InitFX();
		if (sbFX != null) {
			sbFX.DeactivateOverwatch();
		}
		if (acFX != null) {
			acFX.DeactivateOverwatch();
		}
	}

	private IEnumerator AutoDisableOverwatch() {
		UnitAnimation unitAnimation = unitManager.Animator;

		// Counts the time down by each frame's deltaTime. StartOverwatchAnimation can raise
		// currentOverwatchTime while this loop runs, which keeps the firing going longer.
		while (currentOverwatchTime > 0) {
			currentOverwatchTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		StopWeaponFX(unitManager);
		unitAnimation.AnimateIdle();
		unitAnimation.SkipDefaultIdle();
		playingAnimation = false;
	}
}
