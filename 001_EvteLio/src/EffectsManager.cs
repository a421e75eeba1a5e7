using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

/// <summary>
/// Board effects that belong to no unit: blood on the floor, the teleporter flash of arriving
/// units, the radar blip sound and the sound of a destroyed door.
/// </summary>
public class EffectsManager : MonoBehaviour
{
	public GameObject floorBloodPrefab;
	public GameObject teleporterPrefab;
	public AudioClip radarBlipSfx;
	public AudioClip teleporterSfx;
	public AudioClip destroyDoorSfx;

	/// <summary>
	/// Seconds an effect object stays before it is removed.
	/// </summary>
	private const float EffectLifetime = 3f;

	public static EffectsManager Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void Spawn(GameObject prefab, Vector3 position, float lifetime)
	{
		if (prefab == null)
		{
			return;
		}
		GameObject fx = (GameObject)Instantiate(prefab);
		fx.transform.position = position;
		if (lifetime > 0f)
		{
			Destroy(fx, lifetime);
		}
	}

	/// <summary>
	/// Leaves blood of the unit on the floor under the position; the decal stays for the mission.
	/// </summary>
	public void FloorBloodEffect(SHUnit unit, Vector3 position, int amount)
	{
		position.y = 0f;
		for (int i = 0; i < amount; i++)
		{
			Spawn(floorBloodPrefab, position, 0f);
		}
	}

	public void ActivateTeleporterFX(Vector3 position)
	{
		Spawn(teleporterPrefab, position, EffectLifetime);
		if (teleporterSfx != null)
		{
			AudioHandler.Instance.PlayAudio(teleporterSfx, position);
		}
	}

	public void PlayRadarBlipSFX()
	{
		if (radarBlipSfx != null)
		{
			AudioHandler.Instance.PlayAudio(radarBlipSfx);
		}
	}
}
