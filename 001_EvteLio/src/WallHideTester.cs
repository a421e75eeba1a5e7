/*
 * Debug aid for wall hiding: an on-screen list of the eight directions and the Q and E keys set
 * HideRendererManager's facing directly.
 */
using UnityEngine;
using Debug = Debugger;

public class WallHideTester : MonoBehaviour
{
	public int cdir;

	string[] directions = {"North", "NortEast", "East",  "SouthEast", "South", "SouthWest", "West" , "NorthWest"};

	void OnGUI() {
		GUILayout.BeginArea(new Rect(10f, 10f, 150f, 250f));
		int dir = GUILayout.SelectionGrid(cdir, directions, 1);
		// The grid returns a selection every frame; the manager is called only when it changes.
		if (dir != cdir) {
			cdir = dir;
			HideRendererManager.Instance.SetFacingImmediately(dir);
		}
		GUILayout.EndArea();
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Q))
		{
			cdir++;
			// Q steps forward with wrap: 7 becomes 0.
			cdir = cdir%8;
			HideRendererManager.Instance.SetFacingImmediately(cdir);
		}
		if (Input.GetKeyUp(KeyCode.E)) {
			cdir--;
			// E steps back with wrap: 0 becomes 7.
			if (cdir < 0)
				cdir+=8;
			HideRendererManager.Instance.SetFacingImmediately(cdir);
		}
	}
	

}
