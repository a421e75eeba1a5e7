using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using UnityEngine;

/// <summary>
/// Holds the effect component of each weapon a unit carries, on a child object named after the
/// weapon.
/// </summary>
public class WeaponManager : MonoBehaviour
{
	private Dictionary<string, WeaponFX> effects = new Dictionary<string, WeaponFX>();

	public T GetWeaponFX<T>(SHWeapon weapon) where T : WeaponFX
	{
		WeaponFX fx;
		if (effects.TryGetValue(weapon.Id, out fx) && fx is T)
		{
			return (T)fx;
		}
		Transform holder = transform.Find(weapon.Id);
		if (holder == null)
		{
			holder = new GameObject(weapon.Id).transform;
			holder.parent = transform;
			holder.localPosition = Vector3.zero;
		}
		T result = holder.GetComponent<T>();
		if (result == null)
		{
			result = holder.gameObject.AddComponent<T>();
		}
		effects[weapon.Id] = result;
		return result;
	}
}
