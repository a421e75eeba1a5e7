/*
 * Marks level geometry as facing one of eight compass directions so HideRendererManager can hide
 * it when the camera faces the same way. The facing is the inspector's FaceTowards turned by the
 * object's own yaw. In Start, the object and each qualifying descendant get a tag named after that
 * direction and are registered with the manager, which must already exist.
 */
using EvteLio.Helpers;
using UnityEngine;
using Debug = Debugger;

public class HideIfFacingAway : MonoBehaviour
{
	public enum Direction
	{
		North = 0,
		NorthEast = 1,
		East = 2,
		SouthEast = 3,
		South = 4,
		SouthWest = 5,
		West = 6,
		NorthWest = 7
	}

	public Direction FaceTowards;
	public bool AbsoluteRotation;

	// Use this for initialization
	void Start()
	{
		// Without the manager nothing is registered; the warning is logged only when a scene is in
		// game.
		if (HideRendererManager.Instance == null)
		{
			if (SceneManager.Instance != null && SceneManager.Instance.IsInGame)
				Debug.LW("Too soon");
			return;
		}

		if (name.Contains("_LOD"))
		{
			Debug.LogError("HideIfFacing placed directly on a LOD object:" + name, gameObject);
			enabled = false;
			return;
		}

		int dir = GetAbsoluteFacing();
		string d = ((Direction)dir).ToString();
		// SectionBase keeps its tag; other holders take the direction name, which must exist as a
		// tag in the project.
		if (!CompareTag("SectionBase"))
			tag = d;
		if (ContainsRenderer(gameObject))
			HideRendererManager.Instance.RegisterRenderer(gameObject, dir);
		tagRecursively(transform, d, dir);
	}

	void tagRecursively(Transform parent, string tag, int dir)
	{
		// Walks children last to first. Only untagged children are tagged, registered and
		// descended into, and registration also needs a renderer and no HideIfFacingAway of their
		// own. A tagged child ends the walk down that branch.
		int cct = parent.childCount;
		while (cct > 0)
		{
			cct--;
			Transform c = parent.GetChild(cct);

			if (c.CompareTag("Untagged") || string.IsNullOrEmpty(c.tag))
			{
				//Your untagged child must be in the "Default" Layer.
				if (ContainsRenderer(c.gameObject) && c.GetComponent<HideIfFacingAway>() == null)
				{
					c.tag = tag;
					HideRendererManager.Instance.RegisterRenderer(c.gameObject, dir);
				}
				tagRecursively(c, tag, dir);
			}
		}
	}

	bool ContainsRenderer(GameObject go)
	{
		// A ParticleSystem counts as renderable content as well.
		if (go.GetComponent<Renderer>())
			return true;
		if (go.GetComponent<ParticleSystem>())
			return true;
		

		return false;
	}

	public int GetAbsoluteFacing()
	{
		// Example: FaceTowards East (2) on an object turned 180° gives 90 + 180 = 270, and 270 /
		// 45 = 6 is West. The %8 folds a rounded 8 back to North, for example from 350°, where
		// 7.78 rounds to 8.
		float v = AngleHelper.NormalizeDegrees((int)FaceTowards*45 + transform.eulerAngles.y);
		return Mathf.RoundToInt(v/45f)%8;
	}

	public void SetAbsoluteFacing(int direction)
	{
		Debug.L(direction);
		// Inverse of GetAbsoluteFacing: it removes the object's yaw. Example: direction 6 with yaw
		// 180 gives 270 − 180 = 90, stored as East.
		float v = AngleHelper.NormalizeDegrees(direction*45 - transform.eulerAngles.y );
		Debug.L(v);
		FaceTowards = ( Direction )Mathf.RoundToInt(v/45f);
		Debug.L( FaceTowards);
	}


}
