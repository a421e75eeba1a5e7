/*
 * Hides or shows one GameObject by moving it between the "hidden" and "Default" layers. Each
 * switch stores its own facing plus the two neighbouring directions. HandleFacing hides the object
 * when the camera facing equals any of the three.
 */
using UnityEngine;

[System.Serializable]
public class RenderSwitch
{
	GameObject renderer;
	int direction1;
	int direction2;
	int direction3;

	static int hiddenLayer = -1;
	static int showLayer = -1;

	public RenderSwitch(GameObject renderer, int direction)
	{
		// Layer indices are looked up once and shared by all instances; -1 marks them as not yet
		// resolved.
		if (hiddenLayer == -1)
		{
			hiddenLayer = LayerMask.NameToLayer("hidden");
			showLayer = LayerMask.NameToLayer("Default");
		}
		this.renderer = renderer;
		// Steps one direction back with wrap: direction 0 gives 7, 0, 1.
		direction1 = (direction + 7) % 8;
		direction2 = direction;
		direction3 = (direction + 1) % 8;
	}

	public bool Visible {
		// Visibility is read from the layer, so any layer other than Default reads as hidden.
		get { return renderer.layer == showLayer; }
		set {
			if (value)
				renderer.layer = showLayer;
			else
				renderer.layer = hiddenLayer;
		}
	}

	/// <summary>
	/// Returns the resulting visibility: false when the object was hidden.
	/// </summary>
	public bool HandleFacing(int direction)
	{
		if (direction == direction1 || direction == direction2 || direction == direction3)
		{
			Visible = false;
			return false;
		}
		Visible = true;
		return true;
	}

	public string GetDirection()
	{
		return "" + direction1 + ", " + direction2 + ", " + direction3;
	}
}
