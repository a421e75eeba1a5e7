/*
 * Keeps one weapon at a time attached to a hand node, chosen by selWeapon. Start mounts the value
 * set in the inspector, and each GUI button sets selWeapon and remounts. Mounting destroys the
 * current instance, instantiates the matching prefab, and zeroes its local pose under handNode.
 */
using UnityEngine;

public class TerminatorWeaponMounter : MonoBehaviour
{
	/// <summary>
	/// Each value maps to one prefab field in MountSelectedWeapon, so a new value needs both a
	/// prefab and a branch there.
	/// </summary>
	public enum SelectedWeapon { Bolter, AssCannon, Flamer, Sword, Axe, Hammer };
	
	//-----------------------------------------------------------------------------------------------//
	public GameObject handNode;

	public GameObject bolterWeaponPrefab;
	public GameObject acWeaponPrefab;
	public GameObject flamerWeaponPrefab;
	public GameObject swordWeaponPrefab;
	public GameObject axeWeaponPrefab;
	public GameObject hammerWeaponPrefab;

	public SelectedWeapon selWeapon;
	
	//-----------------------------------------------------------------------------------------------//
	void Start()
	{
		MountSelectedWeapon();
	}
	//-----------------------------------------------------------------------------------------------//
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(ScreenUtils.GetScreenWidth(ScreenType.TV) - 200, ScreenUtils.GetScreenHeight(ScreenType.TV) - 200, 200, 300));
		GUILayout.Label("Terminator Weapons");
		if (GUILayout.Button("Bolter"))
		{
			selWeapon = SelectedWeapon.Bolter;
			MountSelectedWeapon();
		}
		if (GUILayout.Button("AC"))
		{
			selWeapon = SelectedWeapon.AssCannon;
			MountSelectedWeapon();
		}
		if (GUILayout.Button("Flamer"))
		{
			selWeapon = SelectedWeapon.Flamer;
			MountSelectedWeapon();
		}
		if (GUILayout.Button("Sword"))
		{
			selWeapon = SelectedWeapon.Sword;
			MountSelectedWeapon();
		}
		if (GUILayout.Button("Axe"))
		{
			selWeapon = SelectedWeapon.Axe;
			MountSelectedWeapon();
		}
		if (GUILayout.Button("Hammer"))
		{
			selWeapon = SelectedWeapon.Hammer;
			MountSelectedWeapon();
		}
		GUILayout.EndArea();
	}
	//-----------------------------------------------------------------------------------------------//
	private void MountSelectedWeapon()
	{
		// Unity destroys the old instance at the end of the frame, so the previous weapon still
		// exists while the new one is created.
		Destroy(weapon);
		if (selWeapon == SelectedWeapon.Bolter)
		{
			weapon = (GameObject)Instantiate(bolterWeaponPrefab);
		}
		else if (selWeapon == SelectedWeapon.AssCannon)
		{
			weapon = (GameObject)Instantiate(acWeaponPrefab);
		}
		else if (selWeapon == SelectedWeapon.Flamer)
		{
			weapon = (GameObject)Instantiate(flamerWeaponPrefab);
		}
		else if (selWeapon == SelectedWeapon.Sword)
		{
			weapon = (GameObject)Instantiate(swordWeaponPrefab);
		}	
		else if (selWeapon == SelectedWeapon.Axe)
		{
			weapon = (GameObject)Instantiate(axeWeaponPrefab);
		}	
		else if (selWeapon == SelectedWeapon.Hammer)
		{
			weapon = (GameObject)Instantiate(hammerWeaponPrefab);
		}	
		// Parenting comes before zeroing, so the local position and rotation are relative to
		// handNode. The weapon then sits at the hand node's origin and turns with it.
		weapon.transform.parent = handNode.transform;		
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localRotation = Quaternion.identity;
	}
	
	//-----------------------------------------------------------------------------------------------//	
	private GameObject weapon;
}
