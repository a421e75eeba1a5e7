using UnityEngine;

/// <summary>
/// The burst of a dead alien's body that blows apart: the gore effect replaces the body where
/// it stood.
/// </summary>
public class DeadGenestealerExplodeFX : MonoBehaviour
{
	public GameObject explosionPrefab;
	public float lifetime = 3f;

	public void ExplodeBeforeDeath()
	{
		if (explosionPrefab == null)
		{
			return;
		}
		GameObject fx = (GameObject)Instantiate(explosionPrefab);
		fx.transform.position = transform.position;
		fx.transform.rotation = transform.rotation;
		Destroy(fx, lifetime);
	}
}
