using UnityEngine;

/// <summary>
/// A lightning bolt effect laid from a start point, in a direction, over a length.
/// </summary>
public class LigthningBolt : MonoBehaviour
{
	/// <summary>
	/// Places the bolt at start turned by angle (degrees around the up axis), reaching length.
	/// </summary>
	public void Init(Vector3 start, float length, float angle)
	{
		transform.position = start;
		transform.rotation = Quaternion.Euler(0f, angle, 0f);
		SetLength(length);
	}

	public void SetLength(float length)
	{
		Vector3 scale = transform.localScale;
		scale.z = length;
		transform.localScale = scale;
	}
}
