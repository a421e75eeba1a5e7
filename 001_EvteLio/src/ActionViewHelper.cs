using GarroTix.NetworkedCombatSystem;
using UnityEngine;

/// <summary>
/// Turns screen-space directions of the input into board directions.
/// </summary>
public class ActionViewHelper
{
	private static readonly ActionViewHelper instance = new ActionViewHelper();

	public static ActionViewHelper Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// angle is the stick direction in degrees, counter-clockwise from "towards the viewer" (0) over
	/// right (90) and away (180) to left (270); the camera's heading turns it onto the board, where
	/// north is world +z and east +x.
	/// </summary>
	public UnitDirections GetDirection(int angle)
	{
		float heading = Camera.main != null ? Camera.main.transform.eulerAngles.y : 0f;
		return FromWorldAngle(angle - 180f + heading);
	}

	/// <summary>
	/// The board direction closest to the way from one world position to another.
	/// </summary>
	public UnitDirections GetDirectionFromPosition(Vector3 from, Vector3 to)
	{
		Vector3 way = to - from;
		return FromWorldAngle(Mathf.Atan2(way.x, way.z) * Mathf.Rad2Deg);
	}

	/// <summary>
	/// worldAngle is a heading in degrees: 0 is west (+z), 90 north (+x), as the board lies (see Grid).
	/// </summary>
	private static UnitDirections FromWorldAngle(float worldAngle)
	{
		int quarter = Mathf.RoundToInt(Mathf.Repeat(worldAngle, 360f) / 90f) % 4;
		switch (quarter)
		{
			case 0: return UnitDirections.West;
			case 1: return UnitDirections.North;
			case 2: return UnitDirections.East;
			default: return UnitDirections.South;
		}
	}
}
