using System.Collections;
using UnityEngine;

/// <summary>
/// Assault cannon effects: the barrels spin up before the bursts and down after, and a
/// malfunction blows the weapon up.
/// </summary>
public class ACWeaponFX : WeaponFX
{
	private const float SpinUpTime = 0.5f;

	public bool Spinning { get; private set; }

	public bool Firing { get; private set; }

	/// <summary>
	/// Fires bursts spread over time seconds.
	/// </summary>
	public void Activate(int bursts, float time)
	{
		StartCoroutine(Fire(bursts, time));
	}

	private IEnumerator Fire(int bursts, float time)
	{
		Firing = true;
		for (int i = 0; i < bursts; i++)
		{
			yield return new WaitForSeconds(time / bursts);
		}
		Firing = false;
	}

	public void Explode()
	{
		Firing = false;
		Spinning = false;
		Exploded = true;
	}

	public bool Exploded { get; private set; }

	/// <summary>
	/// Spins the barrels up; instant skips the spin-up time.
	/// </summary>
	public IEnumerator StartSpinning(bool instant)
	{
		Spinning = true;
		if (!instant)
		{
			yield return new WaitForSeconds(SpinUpTime);
		}
	}

	public void StopSpinning(bool instant)
	{
		Spinning = false;
	}

	public override void ActivateOverwatch()
	{
		base.ActivateOverwatch();
		Spinning = true;
	}

	public override void DeactivateOverwatch()
	{
		base.DeactivateOverwatch();
		Spinning = false;
	}
}
