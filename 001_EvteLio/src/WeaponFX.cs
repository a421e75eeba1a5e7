using GarroTix.NetworkedCombatSystem;
using UnityEngine;

/// <summary>
/// Effects of a unit's weapon: what it fires at, a shot that misses, and the looping fire of
/// overwatch. The weapon families add their own shots.
/// </summary>
public class WeaponFX : MonoBehaviour
{
	protected AttackTarget target;

	public bool OverwatchActive { get; private set; }

	public virtual void SetTarget(AttackTarget target)
	{
		this.target = target;
	}

	public virtual void ClearTarget()
	{
		target = null;
	}

	/// <summary>
	/// A shot that hits nothing ends on the tile.
	/// </summary>
	public virtual void Miss(SHTileModel tile)
	{
		target = null;
	}

	public virtual void ActivateOverwatch()
	{
		OverwatchActive = true;
	}

	public virtual void DeactivateOverwatch()
	{
		OverwatchActive = false;
	}
}
