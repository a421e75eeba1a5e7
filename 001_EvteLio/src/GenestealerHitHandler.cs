/*
 * Plays the death and impact effects for a genestealer unit when it is hit. Hit picks a branch in
 * a fixed order: flame attacks burn, ranged weapons spawn blood, a head burst or an assault-cannon
 * blast, and melee weapons start a per-weapon coroutine. Most melee coroutines wait a delay chosen
 * by the animation variant, so the effect lands on the right frame of the death clip. The variant
 * comes from the "variant" argument, or from the animator for assault cannon and fist weapons.
 * Init must run before any hit, because every effect is placed at unitManager's position.
 */
using System;
using System.Collections;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using System.Collections.Generic;

public class GenestealerHitHandler : MonoBehaviour, UnitHitHandler {
	/// <summary>
	/// Key in the Hit arguments table. When its value is true, a ranged non-assault-cannon hit
	/// plays HeadExplosion instead of a plain BloodImpact.
	/// </summary>
	public readonly static string HeadExplodes = "HeadExplodes";
	/// <summary>
	/// Key in the Hit arguments table. It is checked before the weapon, so a true value always
	/// gives the burn effect, whatever the weapon.
	/// </summary>
	public readonly static string FlameAttack = "FlameAttack";

	/// <summary>
	/// Full body, hidden when an explosion replaces the corpse. noUpperBody is the legs-only body
	/// shown after a partial assault-cannon blast.
	/// </summary>
	public GameObject normalBody;
	public GameObject noUpperBody;

	public GameObject genestealerBloodImpactFXPrefab;
	public GameObject genestealerHeadExplodeFXPrefab;
	public GameObject explosionPrefab;
	public GameObject fullExplosionPrefab;
	public GameObject powerHitImpactPrefab;


	public List<AudioClip> gsRangedDeathSounds;
	public List<AudioClip> gsFlamerDeathSounds;
	public List<AudioClip> gsMeleeDeathSounds;


	private UnitManager unitManager;

	/// <summary>
	/// Runs BloodImpact at once, which also plays the hit sound and the floor pool. The head-burst
	/// effect follows 1.3 s later and is destroyed after 2.5 s.
	/// </summary>
	private IEnumerator HeadExplosion() {

		BloodImpact();
		yield return new WaitForSeconds(1.3f);

		GameObject obj = Instantiate(genestealerHeadExplodeFXPrefab) as GameObject;

		obj.transform.position = unitManager.transform.position;
		Destroy(obj, 2.5f);
	}


	private IEnumerator AssaultCannonExplosion() {
		// A Broodlord always gets the full explosion. Any other unit gets it when the roll is
		// above 0.5, which is about half the time.
		bool fullExplosion = unitManager.Unit.SHID == UnitSHID.Broodlord || Combat.Random.NextDouble() > 0.5;

		unitManager.Animator.CrossFade(AnimationActions.DeathBySB);
		// The variant is read right after the cross-fade so that the legs-only body can play the
		// same DeathBySB clip later.
		int variant = unitManager.Animator.ChoosenVariant;
		unitManager.Animator.Animate = false;

		yield return new WaitForSeconds(0.5f);
		// After 0.5 s of the death clip the animator stops and the full body is hidden, so the
		// explosion covers the swap.
		unitManager.Animator.Stop();
		normalBody.SetActive(false);

		StartCoroutine(SpawnFloorBloodPool());

		if (!fullExplosion) {
			noUpperBody.SetActive(true);

			AnimationDescriptor descriptor = AnimationsTable.Instance.GetDescriptor(AnimationActions.DeathBySB, unitManager.Unit);
			string animationName = descriptor.GetName(variant);

			// Plays the clip for the same variant, so the legs carry on the motion the full body
			// had begun.
			noUpperBody.GetComponent<Animation>().Play(animationName);
		}

		GameObject explosionObject = Instantiate(fullExplosion ? fullExplosionPrefab : explosionPrefab) as GameObject;

		// The explosion is raised 1 unit above the unit's root so it sits at body height.
		explosionObject.transform.position = unitManager.transform.position + Vector3.up * 1f;
		Destroy(explosionObject, 1.5f);
	}

	private void BloodImpact() {
		GameObject obj = Instantiate(genestealerBloodImpactFXPrefab) as GameObject;

		obj.transform.position = unitManager.transform.position;
		Destroy(obj, 3f);
		PlayHitSound();
		StartCoroutine(SpawnFloorBloodPool());
	}

	private void BurnImpact() {
		unitManager.ActivateBurn();
		PlayBurnSound();
	}

	/// <summary>
	/// The position is captured before the first wait, so all three splats land on the same spot
	/// even if bloodTransform moves. They spawn at 0 s, 0.15 s and 0.35 s.
	/// </summary>
	private IEnumerator SpawnFloorBloodPool() {
		Vector3 bloodPosition = unitManager.bloodTransform.position;

		EffectsManager.Instance.FloorBloodEffect(unitManager.Unit, bloodPosition, 1);
		yield return new WaitForSeconds(0.15f);
		EffectsManager.Instance.FloorBloodEffect(unitManager.Unit, bloodPosition, 1);
		yield return new WaitForSeconds(0.20f);
		EffectsManager.Instance.FloorBloodEffect(unitManager.Unit, bloodPosition, 1);
	}

	private void PowerMeleeImpact() {
		GameObject obj = Instantiate(powerHitImpactPrefab) as GameObject;

		obj.transform.position = unitManager.transform.position;
		Destroy(obj, 4f);
		PlayMeleeHitSound();
		StartCoroutine(SpawnFloorBloodPool());
	}

	/// <summary>
	/// Cross-fades to Idle and then freezes the animator, so the body holds still until
	/// THImpactCoroutine hides it.
	/// </summary>
	private void THImpact(int variant) {
		unitManager.Animator.CrossFade(AnimationActions.Idle, 0, 0.4f, 1f);
		unitManager.Animator.Animate = false;
		StartCoroutine(THImpactCoroutine(variant));
	}

	private IEnumerator THImpactCoroutine(int variant) {
		// Choose hit timing based on variant
		if (variant == 1 || variant == 0) {
			yield return new WaitForSeconds(0.8f);
		} else {
			yield return new WaitForSeconds(1.767f);
		}

		normalBody.SetActive(false);
		StartCoroutine(SpawnFloorBloodPool());

		GameObject explosionObject = Instantiate(fullExplosionPrefab) as GameObject;

		explosionObject.transform.position = unitManager.transform.position + Vector3.up * 1f;
		Destroy(explosionObject, 1.5f);
		yield break;
	}

	/// <summary>
	/// This path leaves the animator alone and only times the blood to the death clip.
	/// </summary>
	private void LCImpact(int variant) {
		StartCoroutine(LCImpactCoroutine(variant));
	}

	private IEnumerator LCImpactCoroutine(int variant) {

		// Choose hit timing based on variant
		if (variant == 1 || variant == 0) {
			yield return new WaitForSeconds(0.9f);
			StartCoroutine(SpawnFloorBloodPool());
		} else {
			yield return new WaitForSeconds(2.1f);
			StartCoroutine(SpawnFloorBloodPool());

			// Head Explodes at the end in some animations

			DeadGenestealerExplodeFX explodeFX = gameObject.GetComponent<DeadGenestealerExplodeFX>();
			// The head burst only happens when the object also has a DeadGenestealerExplodeFX
			// component. Without one, this variant gives only the blood pool.
			if (explodeFX != null) {
				explodeFX.ExplodeBeforeDeath();

				normalBody.SetActive(false);
				if (noUpperBody != null) {
					noUpperBody.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Unlike the other melee paths, this one takes its variant from the DeathByPF cross-fade and
	/// not from the hit arguments.
	/// </summary>
	private void Fisting() {
		AnimationActions action = AnimationActions.DeathByPF;
		unitManager.Animator.CrossFade(action, 0, 0.4f, 1f);
		unitManager.Animator.Animate = false;
		int variant = unitManager.Animator.ChoosenVariant;
		StartCoroutine(FistingCoroutine(variant));
	}

	private IEnumerator FistingCoroutine(int variant) {
		// Choose hit timing based on variant
		if (variant == 1  || variant == 0) {
			yield return new WaitForSeconds(0.5f);
			PowerMeleeImpact();
		} else {
			yield return new WaitForSeconds(0.5f);
			PowerMeleeImpact();

			GameObject bloodImpact = Instantiate(genestealerBloodImpactFXPrefab) as GameObject;

			bloodImpact.transform.position = unitManager.transform.position;
			Destroy(bloodImpact, 3f);

			GameObject headExplosion = Instantiate(genestealerHeadExplodeFXPrefab) as GameObject;

			headExplosion.transform.position = unitManager.transform.position;
			Destroy(headExplosion, 2.5f);
		}
	}

	private void PSImpact(int variant) {
		StartCoroutine(PSImpactCoroutine(variant));
	}

	private IEnumerator PSImpactCoroutine(int variant) {
		// Choose hit timing based on variant
		if (variant == 1 || variant == 0) {
			yield return new WaitForSeconds(0.6f);
			PowerMeleeImpact();

			GameObject obj = Instantiate(genestealerBloodImpactFXPrefab) as GameObject;

			obj.transform.position = unitManager.transform.position;
			Destroy(obj, 1f);
		} else {
			yield return new WaitForSeconds(0.667f);

			PowerMeleeImpact();

			GameObject obj = Instantiate(genestealerBloodImpactFXPrefab) as GameObject;

			obj.transform.position = unitManager.transform.position;
			Destroy(obj, 1f);
		}
	}


	private void FAImpact(int variant) {
		unitManager.Animator.CrossFade(AnimationActions.Idle, 0, 0.4f, 1f);
		unitManager.Animator.Animate = false;
		StartCoroutine(FAImpactCoroutine(variant));
	}

	private IEnumerator FAImpactCoroutine(int variant) {
		// Choose hit timing based on variant
		if (variant == 1 || variant == 0) {
			yield return new WaitForSeconds(0.867f);
		} else {
			yield return new WaitForSeconds(1.4f);
		}

		normalBody.SetActive(false);
		StartCoroutine(SpawnFloorBloodPool());

		GameObject explosionObject = Instantiate(fullExplosionPrefab) as GameObject;

		explosionObject.transform.position = unitManager.transform.position + Vector3.up * 1f;
		Destroy(explosionObject, 1.5f);
		yield break;
	}


	private void PlayHitSound() {
		// An empty clip list plays nothing. This guard stops RandomFromList from being called on
		// an empty list.
		if (gsRangedDeathSounds.Count > 0) {
			AudioClip clip = Combat.Random.RandomFromList<AudioClip>(gsRangedDeathSounds);
			AudioHandler.Instance.PlayAudio(clip, unitManager.transform);
		}
	}

	private void PlayMeleeHitSound() {
		if (gsMeleeDeathSounds.Count > 0) {
			AudioClip clip = Combat.Random.RandomFromList<AudioClip>(gsMeleeDeathSounds);
			AudioHandler.Instance.PlayAudio(clip, unitManager.transform);
		}
	}

	private void PlayBurnSound() {
		if (gsFlamerDeathSounds.Count > 0) {
			AudioClip clip = Combat.Random.RandomFromList<AudioClip>(gsFlamerDeathSounds);
			AudioHandler.Instance.PlayAudio(clip, unitManager.transform);
		}
	}

	/// <summary>
	/// Must be called before Hit, because every effect reads unitManager.
	/// </summary>
	public void Init(UnitManager unitManager) {
		this.unitManager = unitManager;
	}

	public void Hit(SHUnit attacker, SHWeapon weapon, Hashtable arguments) {
		if ((bool)arguments.Read(FlameAttack, false)) {
			BurnImpact();
		} else if (weapon.Range > 1) {
			if (weapon.Id == WeaponKitID.AssaultCannon.ToString()) {
				StartCoroutine(AssaultCannonExplosion());
			} else {
				if ((bool)arguments.Read(HeadExplodes, false)) {
				StartCoroutine(HeadExplosion());
				} else {
					BloodImpact();
				}
			}
		} else if (weapon.Id == WeaponKitID.ThunderHammer.ToString() ||
			weapon.Id == WeaponKitID.FrostAxe.ToString()) {

			// A missing "variant" argument counts as variant 0, which takes the shorter timing.
			THImpact(arguments.Read("variant", 0));
		}
		else if (weapon.Id == WeaponKitID.ForceAxe.ToString()) {
			FAImpact(arguments.Read("variant", 0));
		}
		else if (weapon.Id == WeaponKitID.LightningClaws.ToString() ||
				 weapon.Id == WeaponKitID.WolfClaws.ToString()) {

			LCImpact(arguments.Read("variant", 0));

		} else if (weapon.Id == WeaponKitID.PowerFist.ToString() ||
			weapon.Id == WeaponKitID.ChainFist.ToString() ||
			weapon.Id == WeaponKitID.WolfClaw.ToString())
		{

			Fisting();

		} else if (weapon.Id == WeaponKitID.PowerSword.ToString()) {
			PSImpact(arguments.Read("variant", 0));
		} else if (weapon.Id == WeaponKitID.FrostAxe.ToString()) {
			PSImpact(2);
		}
	}

	public void UpdateHitState() {
	}

	// Use this for initialization
	void Awake() {
	}

	void Start() {
		// Keeps the legs-only body hidden until AssaultCannonExplosion shows it.
		if (noUpperBody != null) {
			noUpperBody.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update() {
	}

	// LateUpdate is called once per frame after all
	void LateUpdate() {
	}
}
