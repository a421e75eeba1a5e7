using UnityEngine;

/// <summary>
/// Tile coordinates of a world position on the two-unit level grid: m counts tiles along x, n
/// along z. For example (5, 0, 3) gives m = 2, n = 1.
/// </summary>
public class MatrixPosition
{
	public int m;
	public int n;

	public MatrixPosition(Vector3 position)
	{
		m = Mathf.FloorToInt(position.x / 2f);
		n = Mathf.FloorToInt(position.z / 2f);
	}
}
