/*
 * Holds every registered RenderSwitch and the facing it last applied. SetFacing and
 * SetFacingImmediately pass a facing to each switch, which hides the objects facing that way. 999
 * lies outside 0–7, so ShowAll and the initial state leave everything visible.
 */
using UnityEngine;
using Debug = Debugger;
using System.Collections.Generic;


public class HideRendererManager : MonoBehaviour
{

	public float FadeSpeed = 1f;

	[SerializeField] List<RenderSwitch> Renderers = new List<RenderSwitch>();

	public int CurrentDirection {get; private set;}

	public static HideRendererManager Instance {get; private set;}

	void Awake()
	{
		Instance = this;
		// 999 matches no switch's directions, so anything registered before a facing is set stays
		// visible.
		CurrentDirection = 999;
	}

	protected void OnDestroy()
	{
		Instance = null;
	}

	public void RegisterRenderer(GameObject render, int direction) {		
		RenderSwitch rend = new RenderSwitch(render, direction);
		// Applies the current facing at once, so late registrations match the objects already
		// registered.
		rend.HandleFacing(CurrentDirection);
		Renderers.Add(rend);
	}

	/// <summary>
	/// Sets the direction relative to this location. 0-North, 1 - NorthEast etc..
	/// </summary>
	/// <param name="direction">0 to 7, anything else will return things to high visibility</param>
	public void SetFacing(int direction) {
		SetFacingImmediately(direction);
		
	}

	public void SetFacingImmediately(int direction) {
		CurrentDirection = direction;
		for (int i = Renderers.Count-1; i >=0 ; i--)
		{
			Renderers[i].HandleFacing(direction);
		}
	}


	public void ShowAll() {
		SetFacingImmediately(999);
	}

	public void LogInfo() {
		string info = "HideRenderManager:\nCurrentFacing: " + CurrentDirection;
		foreach (var r in Renderers)
		{
			info += "\n\t" + r.GetDirection() + " : " + r.Visible;
		}
		Debug.L(info);
	}

}
