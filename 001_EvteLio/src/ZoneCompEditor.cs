using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;
using UnityEngine;
using GarroTix.NetworkedCombatSystem;

/// <summary>
/// Shows one marker per zone tile around the component and removes them when the editor is
/// destroyed.
/// </summary>
public class ZoneCompEditor : ComponentEditorBase
{
	private Vector3 center;

	public GameObject tileMarkerPrefab;

	private GameObject[] tiles;

	public override void Init()
	{
		var cmp = this.SceneComponent as SceneComponent;
		var offsets = (ZoneTile[])this.currentState["TileOffsets"];

		this.tiles = new GameObject[offsets.Length];
		// Positions are snapped to a 2-unit grid: x = 5 gives 5 / 2 = 2.5, floored to 2, times 2
		// is 4, so the offset is 4 - 5 = -1.
		Vector3 tilepos = cmp.transform.position / 2f;
		tilepos.x = Mathf.Floor(tilepos.x);
		tilepos.z = Mathf.Floor(tilepos.z);

		// we need to get the center of the tile the component lies on INSIDE the level
		// so we can correctly place zones with an offset of 0 on the level border
		tilepos = tilepos * 2f - cmp.transform.position;
		// the tiles are elevated by 1 so we need to add 1 to the position
		tilepos += Vector3.one;
		// y must always be 0
		tilepos.y = 0;

		// offsets
		for (int i = 0; i < offsets.Length; i++)
		{
			this.tiles[i] = NGUITools.AddChild(cmp.gameObject, tileMarkerPrefab);
			// Tile offsets are in tile units; each tile is 2 world units, hence the factor of 2.
			this.tiles[i].transform.localPosition = offsets[i].Offset3 * 2f + tilepos;
			this.tiles[i].transform.localScale = new Vector3(4f, 4f, 1f);
			float angle = 0f;
			// East and any unlisted direction keep angle 0.
			switch (offsets[i].Direction)
			{
				case UnitDirections.South:
					angle = 90;
					break;
				case UnitDirections.West:
					angle = 180;
					break;
				case UnitDirections.North:
					angle = 270;
					break;
			}
			this.tiles[i].transform.localEulerAngles = new Vector3(270f, angle + 180f, 0f);
		}
	}

	override protected void AfterDestroy()
	{
		// The markers are children of the component, not of the editor, so they must be destroyed
		// here or they stay in the scene.
		foreach (var obj in this.tiles)
		{
			GameObject.Destroy(obj);
		}
	}
}
