/*
 * Plays a unit's auto-fire effects for the attack events passed to Process. Each new event starts
 * the weapon's overwatch effects and aims them at the main target. It then plays a kill or a miss,
 * plus a malfunction when the weapon exploded; kills and malfunctions run as delayed coroutines. A
 * null event, Interrupt, or three seconds without a new event (counted in Update) turns the
 * effects off again. The weapon effect is looked up lazily from the unit's range weapon, and Init
 * must run first to set unitManager.
 */
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

public class AutoFireHandler : MonoBehaviour {
    UnitManager unitManager;
    AttackEvent processingEvent;
    bool animating;
    /// <summary>
    /// Seconds after the latest event before the overwatch effects stop. StartAnimation zeroes
    /// stopCounter on every event and Update adds frame time, so events at 0 s and 2 s keep the
    /// effects on until about 5 s.
    /// </summary>
    readonly float fireTime = 3.0f;
    float stopCounter;

    SBWeaponFX sbFX;
    ACWeaponFX acFX;

    /// <summary>
    /// Resolves the effect component once, and the early return keeps the first one found. Only a
    /// weapon whose Id matches StormBolter fills sbFX, and only AssaultCannon fills acFX, so at
    /// most one of them is set.
    /// </summary>
    void InitFX() {
        if (this.sbFX != null || this.acFX != null)
            return;

        SHWeapon weapon = this.GetWeapon();
        if (weapon.Id == WeaponKitID.StormBolter.ToString()) {
            this.sbFX = this.unitManager.WeaponManager.GetWeaponFX<SBWeaponFX>(weapon);
        }
        else if (weapon.Id == WeaponKitID.AssaultCannon.ToString()) {
            this.acFX = this.unitManager.WeaponManager.GetWeaponFX<ACWeaponFX>(weapon);
        }
        else {
            Debug.LogError("This weapon cannot be used with auto-fire mode: " + weapon.Id);
        }
    }

    SHWeapon GetWeapon() {
        return this.unitManager.Unit.GetRangeWeapon();
    }

    SHUnit GetUnit() {
        return this.unitManager.Unit;
    }

    void StartAutoFire(AttackEvent attackEvent) {
        // A repeated delivery of the event already held in processingEvent is ignored, so its kill
        // or miss effects play only once.
        if (processingEvent == attackEvent) return;
        processingEvent = attackEvent;


        // StartAnimation runs before SetTarget because it calls InitFX on the first event; without
        // it both FX fields would still be null here.
        StartAnimation();
        AttackTarget target = attackEvent.MainTarget;
        if (this.acFX) {
            this.acFX.SetTarget(target);
        }
        if (this.sbFX) {
            this.sbFX.SetTarget(target);
        }
        if (target.Killed) {

            if (target.IsUnit()) {
                UnitManager targetManager = UnitManager.GetInstance(target.Unit);
                StartCoroutine(this.ProcessUnitDeath(targetManager));
            } else {
                DoorComp doorComp = SceneManager.Instance.IDManager.GetObject(target.Door.ClientID) as DoorComp;
                StartCoroutine(this.ProcessDoorCrash(doorComp));
            }

        } else {
            this.MissFX(attackEvent.TargetTile);
        }
        if (attackEvent.Exploded) {
            StartCoroutine(ProcessMalfunction(attackEvent));
        }
    }

    /// <summary>
    /// Blips skip the hit reaction and die at once. Other units are hit immediately by an
    /// AssaultCannon; with any other weapon they are hit after 0.3 s with the DeathBySB animation.
    /// Death follows in every case.
    /// </summary>
    IEnumerator ProcessUnitDeath(UnitManager unitManager) {
        if (unitManager.Unit.ClassID != UnitClassID.Blip) {
            if (GetWeapon().Id == WeaponKitID.AssaultCannon.ToString())
            {                
                unitManager.Hit(GetUnit(), GetWeapon());
            }
            else
            {
                yield return new WaitForSeconds(0.3f);                
                unitManager.Animator.Play(AnimationActions.DeathBySB);
                unitManager.Animator.SkipDefaultIdle();
                unitManager.Hit(GetUnit(), GetWeapon());
            }
            
        }
        unitManager.Death();
    }

    IEnumerator ProcessDoorCrash(DoorComp door) {
        yield return new WaitForSeconds(0.4f);
        door.PlayDestroy();
    }

    IEnumerator ProcessMalfunction(AttackEvent attackEvent)
    {
        yield return new WaitForSeconds(0.3f);
        ACWeaponEventSubview.ProcessMalfunction(attackEvent);
    }

    void StartAnimation() {
        this.stopCounter = 0.0f;
        if (this.animating)
            return;
        this.InitFX();
        if (this.sbFX != null) {
            this.sbFX.ActivateOverwatch();
        }
        if (this.acFX != null) {
            this.acFX.ActivateOverwatch();
        }
        this.animating = true;
    }

    void StopAnimation() {
        if (!this.animating)
            return;
        this.stopCounter = 0.0f;
        if (!this.animating)
            return;
        if (this.sbFX != null) {
            this.sbFX.DeactivateOverwatch();
        }
        if (this.acFX != null) {
            this.acFX.DeactivateOverwatch();
        }
        if (this.acFX != null) {
            this.acFX.ClearTarget();
        }
        if (this.sbFX != null) {
            this.sbFX.ClearTarget();
        }
        this.animating = false;
    }


    /// <summary>
    /// Only the two auto-fire weapon ids reach InitFX here, so other weapons neither log its error
    /// nor touch any effect.
    /// </summary>
    public void ClearTarget()
    {
        SHWeapon weapon = this.GetWeapon();
        if (weapon == null)
            return;
        if (weapon.Id != WeaponKitID.StormBolter.ToString() && weapon.Id != WeaponKitID.AssaultCannon.ToString())
            return;
        this.InitFX();
        if (this.acFX != null) {
            this.acFX.ClearTarget();
        }
        if (this.sbFX != null) {
            this.sbFX.ClearTarget();
        }
    }

    void MissFX(SHTileModel tile) {
        InitFX();
        if (this.sbFX != null) {
            this.sbFX.Miss(tile);
        }
        if (this.acFX != null) {
            this.acFX.Miss(tile);
        }
    }

    /// <summary>
    /// A null event ends auto-fire and its effects; any other event starts it or keeps it running
    /// by resetting the stop timer.
    /// </summary>
    public void Process(AttackEvent attackEvent) {
        if (attackEvent == null) {
            this.StopAutoFire();
            return;
        }

        this.StartAutoFire(attackEvent);
    }

    void StopAutoFire() {
        processingEvent = null;
        StopAnimation();
    }

    /// <summary>
    /// Besides stopping the effects, StopAllCoroutines drops any delayed unit death, door
    /// destruction or malfunction that StartAutoFire had queued but not yet played.
    /// </summary>
    public void Interrupt() {
        this.StopAutoFire();
        StopAllCoroutines();
    }

    void Awake() {

    }

    /// <summary>
    /// Must run before Process, since every path through it reads unitManager.
    /// </summary>
    public void Init() {
        this.unitManager = GetComponent<UnitManager>();
    }


    // Update is called once per frame
    void Update() {
        if (!animating) return;
        stopCounter += Time.deltaTime;
        if (stopCounter > fireTime) {
            StopAnimation();
        }
    }

    void LateUpdate() {
    }
}
