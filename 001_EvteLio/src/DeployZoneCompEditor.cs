/*
 * Editor panel for a deploy zone. Init places a marker prefab under the component for each tile
 * offset in currentState, and sets four squad toggles and two one-only flags from the same state.
 * Each toggle handler flips the matching value in currentState and commits it. AfterDestroy
 * removes the markers, so a rebuild does not duplicate them.
 */
using EvteLio.MissionControlSystem;
using System;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using UnityEngine;

public class DeployZoneCompEditor : ComponentEditorBase
{
	public GameObject tileMarkerPrefab;

	public CheckboxButton[] squadToggles;
	public CheckboxButton oneUnitOnlyBtn;
	public CheckboxButton oneSquadOnlyBtn;

	private GameObject[] tiles;

	public override void Init()
	{
		var comp = SceneComponent as SceneComponent;
		var offsets = (ZoneTile[])currentState["TileOffsets"];
		tiles = new GameObject[offsets.Length];

		// Snaps markers to a 2-unit grid: position (5,0,7) gives local center (0,0,0), and (4,0,6)
		// gives (1,0,1), so with an unrotated, unscaled component both put the origin marker at
		// world (5, y, 7).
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
			// North and any unlisted direction keep 0.
			switch (offsets[i].Direction)
			{
				case UnitDirections.East: dir = 90; break;
				case UnitDirections.South: dir = 180; break;
				case UnitDirections.West: dir = 270; break;
			}
			tiles[i].transform.localEulerAngles = new Vector3(270, dir+180, 0);
		}
		squadToggles[0].Checked = squadToggles[0].DefaultChecked = ((bool[])currentState["ForSquads"])[0];
		squadToggles[1].Checked = squadToggles[1].DefaultChecked = ((bool[])currentState["ForSquads"])[1];
		squadToggles[2].Checked = squadToggles[2].DefaultChecked = ((bool[])currentState["ForSquads"])[2];
		squadToggles[3].Checked = squadToggles[3].DefaultChecked = ((bool[])currentState["ForSquads"])[3];
		oneUnitOnlyBtn.Checked = oneUnitOnlyBtn.DefaultChecked = (bool)currentState["OneUnitOnly"];
		oneSquadOnlyBtn.Checked = oneSquadOnlyBtn.DefaultChecked = (bool)currentState["OneSquadOnly"];
	}

	public void OnToggleSquad(GameObject sender)
	{
		
		// The sender's second space-separated word is the 1-based squad number, so a name ending
		// in 3 gives index 2.
		int squadId = DataHelper.ParseInt(sender.name.Split(' ')[1]) - 1;
		bool oldState = ((bool[])currentState["ForSquads"])[squadId];
		bool newState = !oldState;
		((bool[])currentState["ForSquads"])[squadId] = newState;
		CommitChanges("Deploy Zone changed");
	}

	public void OnToggleBoolBtn(GameObject sender)
	{
		switch (sender.name)
		{
			case "OneSquadOnly":
				currentState["OneSquadOnly"] = !(bool)currentState["OneSquadOnly"];
				break;
			case "OneUnitOnly":
				currentState["OneUnitOnly"] = !(bool)currentState["OneUnitOnly"];
				break;
		}
		CommitChanges("Deploy Zone changed");
	}
	protected override void AfterDestroy()
	{
		foreach (var tile in tiles)
		{
			Destroy(tile);
		}
	}
}
