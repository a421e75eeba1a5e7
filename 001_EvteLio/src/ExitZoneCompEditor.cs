/*
 * Editor panel for an exit zone, the same as the deploy zone editor without the one-unit and
 * one-squad flags. Init places a marker for each tile offset and sets four squad toggles,
 * OnToggleSquad flips one squad in currentState and commits, and AfterDestroy removes the markers.
 */
using EvteLio.Helpers;
using EvteLio.MissionControlSystem;
using System;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using UnityEngine;

public class ExitZoneCompEditor : ComponentEditorBase
{
	private Vector3 center;
	public GameObject tileMarkerPrefab;

	public CheckboxButton[] squadToggles;

	private GameObject[] tiles;

	public override void Init()
	{
		var comp = SceneComponent as SceneComponent;
		var offsets = (ZoneTile[])currentState["TileOffsets"];
		tiles = new GameObject[offsets.Length];

		// The same 2-unit grid snap: position (5,0,7) gives local center (0,0,0), position (4,0,6)
		// gives (1,0,1).
		Vector3 center = comp.transform.position / 2;
		center.x = Mathf.Floor(center.x);
		center.z = Mathf.Floor(center.z);
		center = center * 2 - comp.transform.position;
		center += Vector3.one;
		center.y = 0;
		for (int i = 0; i < offsets.Length; i++)
		{
			tiles[i] = NGUITools.AddChild(comp.gameObject, tileMarkerPrefab);
			tiles[i].transform.localPosition = offsets[i].Offset3*2 + center;
			tiles[i].transform.localScale = new Vector3(4, 4, 1);
			float dir = 0;
			switch (offsets[i].Direction)
			{
				case UnitDirections.East: dir = 90; break;
				case UnitDirections.South: dir = 180; break;
				case UnitDirections.West: dir = 270; break;
			}
			tiles[i].transform.localEulerAngles = new Vector3(270, dir+180, 0);
		}
		// Only the first four entries of ForSquads are read, so squadToggles needs at least four
		// items.
		squadToggles[0].Checked = squadToggles[0].DefaultChecked = ((bool[])currentState["ForSquads"])[0];
		squadToggles[1].Checked = squadToggles[1].DefaultChecked = ((bool[])currentState["ForSquads"])[1];
		squadToggles[2].Checked = squadToggles[2].DefaultChecked = ((bool[])currentState["ForSquads"])[2];
		squadToggles[3].Checked = squadToggles[3].DefaultChecked = ((bool[])currentState["ForSquads"])[3];
	}

	public void OnToggleSquad(GameObject sender)
	{
		
		// A sender name whose second word is 1 maps to index 0.
		int squadId = DataHelper.ParseInt(sender.name.Split(' ')[1]) - 1;
		bool oldState = ((bool[])currentState["ForSquads"])[squadId];
		bool newState = !oldState;
		((bool[])currentState["ForSquads"])[squadId] = newState;
		CommitChanges("Exit Zone changed");
	}
	protected override void AfterDestroy()
	{
		foreach (var tile in tiles)
		{
			Destroy(tile);
		}
	}
}
