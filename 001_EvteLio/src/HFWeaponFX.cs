using System.Collections;
using UnityEngine;

/// <summary>
/// Heavy flamer effects: a jet of flame as long as the distance to the target.
/// </summary>
public class HFWeaponFX : WeaponFX
{
	public enum FlameDistance
	{
		SHORT,
		MEDIUM,
		LONG
	}

	private const float FlameTime = 1.5f;

	public bool Burning { get; private set; }

	public FlameDistance Distance { get; private set; }

	public void Activate(FlameDistance distance)
	{
		Distance = distance;
		StartCoroutine(Burn());
	}

	private IEnumerator Burn()
	{
		Burning = true;
		yield return new WaitForSeconds(FlameTime);
		Burning = false;
	}
}
