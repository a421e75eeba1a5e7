using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

/// <summary>
/// The view of one unit on the board: its object, animations, weapon effects and the handlers
/// that play its moves, fire and hits. GetInstance finds a unit's view and builds it the first
/// time, from the prefab Resources/Units/&lt;SHID&gt; when there is one.
/// </summary>
public class UnitManager : MonoBehaviour
{
	/// <summary>
	/// How fast a unit turns toward a point, in turns of the remaining angle per second.
	/// </summary>
	public static float smoothLookDamping = 6f;

	private static Dictionary<int, UnitManager> instances = new Dictionary<int, UnitManager>();

	public Transform bloodTransform;
	public Transform CounterTurn;

	/// <summary>
	/// Where the shoulder camera sits when it looks through this unit's eyes.
	/// </summary>
	public Transform POVCamera;
	public Animation detailAnimation;

	private UnitHitHandler hitHandler;
	private Vector3? lookTarget;
	private bool burning;

	public SHUnit Unit { get; private set; }

	public UnitAnimation Animator { get; private set; }

	public WeaponManager WeaponManager { get; private set; }

	public AutoFireHandler AutoFire { get; private set; }

	public OverwatchHandler OverwatchHandler { get; private set; }

	public GSMoveHandler GSMove { get; private set; }

	public SoldierMoveHandler SoldierMove { get; private set; }

	/// <summary>
	/// The event the unit still plays on its own while the event queue has moved on, or null.
	/// </summary>
	public IResultEvent AsyncEvent { get; private set; }

	public static UnitManager GetInstance(SHUnit unit)
	{
		UnitManager um;
		if (instances.TryGetValue(unit.Id, out um) && um != null)
		{
			return um;
		}

		GameObject prefab = Resources.Load("Units/" + unit.SHID) as GameObject;
		GameObject unitObject = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject();
		unitObject.name = "unit_" + unit.Id;
		um = unitObject.GetComponent<UnitManager>();
		if (um == null)
		{
			um = unitObject.AddComponent<UnitManager>();
		}
		instances[unit.Id] = um;
		um.Init(unit);
		return um;
	}

	public static void ClearInstances()
	{
		instances.Clear();
	}

	/// <summary>
	/// True while any unit still plays an event of its own.
	/// </summary>
	public static bool HasAsyncEvents()
	{
		foreach (UnitManager um in instances.Values)
		{
			if (um != null && um.AsyncEvent != null)
			{
				return true;
			}
		}
		return false;
	}

	private T Ensure<T>() where T : Component
	{
		T component = GetComponent<T>();
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	private void Init(SHUnit unit)
	{
		Unit = unit;
		if (CounterTurn == null)
		{
			CounterTurn = new GameObject("CounterTurn").transform;
			CounterTurn.parent = transform;
			CounterTurn.localPosition = Vector3.zero;
		}
		if (POVCamera == null)
		{
			POVCamera = new GameObject("POVCamera").transform;
			POVCamera.parent = transform;
			POVCamera.localPosition = new Vector3(0f, 2f, 0f);
		}
		if (bloodTransform == null)
		{
			bloodTransform = transform;
		}

		Animator = new UnitAnimation(this, Ensure<Animation>(), detailAnimation);
		WeaponManager = Ensure<WeaponManager>();

		if (unit.ClassID == UnitClassID.Object)
		{
			Ensure<CATMoveHandler>().Init();
		}
		else if (unit.Faction == UnitFaction.Faction1)
		{
			AutoFire = Ensure<AutoFireHandler>();
			AutoFire.Init();
			OverwatchHandler = Ensure<OverwatchHandler>();
			OverwatchHandler.Init();
			SoldierMove = Ensure<SoldierMoveHandler>();
			SoldierMove.Init();
		}
		else
		{
			GSMove = Ensure<GSMoveHandler>();
			GSMove.Init();
			if (unit.ClassID != UnitClassID.Blip)
			{
				Ensure<GenestealerHitHandler>();
			}
		}

		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
		{
			if (behaviour is UnitHitHandler)
			{
				hitHandler = (UnitHitHandler)behaviour;
				hitHandler.Init(this);
			}
		}
		UpdateUnit();
	}

	/// <summary>
	/// Puts the unit where the model has it: on its tile facing its direction, alive or in its
	/// death pose, or away from the board when it is not on it.
	/// </summary>
	public void UpdateUnit()
	{
		SHTileModel tile = Unit.SafeTile;
		if (tile == null || Unit.IsOutOfPlay() || GameManager.Instance == null || GameManager.Instance.Grid.GetTile(tile.Id) == null)
		{
			transform.position = ViewManager.FarPosition;
			return;
		}
		UpdatePosition(tile);
		transform.rotation = Quaternion.Euler(0f, GetAngle(Unit.Direction), 0f);
		if (Unit.IsDead())
		{
			Animator.CrossFade(AnimationActions.Death, 0, 0f, 1f);
			Animator.Animate = false;
		}
		else if (Animator.Animate && !Animator.SkipIdle)
		{
			Animator.AnimateIdle();
		}
		if (hitHandler != null)
		{
			hitHandler.UpdateHitState();
		}
	}

	public void UpdatePosition(SHTileModel tile)
	{
		transform.position = GameManager.Instance.Grid.GetTile(tile.Id).GetObjectPosition();
	}

	/// <summary>
	/// Yaw of a board direction as the board lies in the world (see Grid): west, the model's row
	/// before, is world +z; north, the next column, is +x.
	/// </summary>
	private static float GetAngle(UnitDirections direction)
	{
		switch (direction)
		{
			case UnitDirections.North:
				return 90f;
			case UnitDirections.East:
				return 180f;
			case UnitDirections.South:
				return 270f;
			default:
				return 0f;
		}
	}

	/// <summary>
	/// A point one tile from the unit in the direction, to look at.
	/// </summary>
	public Vector3 GetPosInDirection(UnitDirections direction)
	{
		float scale = GameManager.Instance.Grid.scale;
		return transform.position + Quaternion.Euler(0f, GetAngle(direction), 0f) * new Vector3(0f, 0f, scale);
	}

	public void Hit(SHUnit attacker, SHWeapon weapon)
	{
		Hit(attacker, weapon, new Hashtable());
	}

	public void Hit(SHUnit attacker, SHWeapon weapon, Hashtable arguments)
	{
		if (hitHandler != null)
		{
			hitHandler.Hit(attacker, weapon, arguments);
		}
	}

	public void SetAsyncEvent(IResultEvent e)
	{
		AsyncEvent = e;
	}

	public void ResetAsyncEvent()
	{
		AsyncEvent = null;
	}

	public void SmoothLookAt(Vector3 point)
	{
		lookTarget = point;
	}

	public void StopSmoothLook()
	{
		lookTarget = null;
	}

	/// <summary>
	/// Turns toward the point until the unit faces it.
	/// </summary>
	public IEnumerator SmoothLookCoroutine(Vector3 point, float damping)
	{
		lookTarget = null;
		Quaternion target = LookRotation(point);
		while (Quaternion.Angle(transform.rotation, target) > 1f)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, target, Mathf.Clamp01(Time.deltaTime * damping));
			yield return null;
		}
		transform.rotation = target;
	}

	private Quaternion LookRotation(Vector3 point)
	{
		Vector3 dir = point - transform.position;
		dir.y = 0f;
		return dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir) : transform.rotation;
	}

	private void Update()
	{
		if (lookTarget.HasValue)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, LookRotation(lookTarget.Value), Mathf.Clamp01(Time.deltaTime * smoothLookDamping));
		}
	}

	/// <summary>
	/// Plays the turn and faces the new direction.
	/// </summary>
	public IEnumerator TurnCoroutine(TurnType turnType, UnitDirections direction)
	{
		AnimationActions action = AnimationActions.Turn_180;
		if (turnType == TurnType.Left || turnType == TurnType.Turn45Left)
		{
			action = AnimationActions.Turn_Left;
		}
		else if (turnType == TurnType.Right || turnType == TurnType.Turn45Right)
		{
			action = AnimationActions.Turn_Right;
		}
		float length = Animator.CrossFade(action, 0, 0.2f, SystemSettings.Instance.GetAnimationSpeed()).length / SystemSettings.Instance.GetAnimationSpeed();
		yield return new WaitForSeconds(length);
		transform.rotation = Quaternion.Euler(0f, GetAngle(direction), 0f);
		Animator.AnimateIdle();
	}

	public IEnumerator SideStepCoroutine(bool right)
	{
		yield return StartCoroutine(Step(right ? AnimationActions.Step_Right : AnimationActions.Step_Left));
	}

	public IEnumerator BackStepCoroutine()
	{
		yield return StartCoroutine(Step(AnimationActions.Walk_Back));
	}

	public IEnumerator BackSideStepCoroutine(bool right)
	{
		yield return StartCoroutine(Step(right ? AnimationActions.Walk_Back_Right : AnimationActions.Walk_Back_Left));
	}

	private IEnumerator Step(AnimationActions action)
	{
		float speed = SystemSettings.Instance.GetAnimationSpeed();
		float length = Animator.CrossFade(action, 0, 0.2f, speed).length / speed;
		yield return new WaitForSeconds(length);
	}

	/// <summary>
	/// The unit is dead: it stays in its death pose.
	/// </summary>
	public void Death()
	{
		StopSmoothLook();
		if (Animator.Animate)
		{
			Animator.CrossFade(AnimationActions.Death, 0, 0.2f, 1f);
			Animator.Animate = false;
		}
	}

	public void ActivateBurn()
	{
		burning = true;
	}

	public void DeactivateBurn()
	{
		burning = false;
	}
}
