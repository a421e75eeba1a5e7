using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

/// <summary>
/// Marks the board for the selected action: the tiles a unit can move to, attack or switch to,
/// the tile waiting for confirmation with its info, flame and psychic areas, and the selected
/// unit. Marks are tile states on the Grid; the prefabs serve the effects of the event views.
/// </summary>
public class ViewManager : MonoBehaviour
{
	/// <summary>
	/// Where objects off the board are parked.
	/// </summary>
	public static readonly Vector3 FarPosition = new Vector3(3000f, 3000f, 3000f);

	private const string SelectionGroup = "selection";
	private const string ExtraGroup = "selectionExtra";
	private const string ConfirmationGroup = "confirmation";
	private const string AreaGroup = "area";
	private const string UnitGroup = "unit";

	public Material moveTileSelectorMat;
	public Material fireTileSelectorMat;
	public Material deployTileSelectorMat;

	public GameObject lightingBoltPrefab;
	public GameObject psychicStormPrefab;
	public GameObject entryObjectPrefab;

	public TileInfoView tileInfoView;

	private List<LurkPlace> selectedLurkPlaces = new List<LurkPlace>();

	public static ViewManager Instance { get; private set; }

	/// <summary>
	/// Material of the tile waiting for confirmation, null when there is none.
	/// </summary>
	public Material ConfirmationMaterial { get; private set; }

	/// <summary>
	/// World position of the tile info, over the tile waiting for confirmation.
	/// </summary>
	public Vector3 TileInfoGUIPosition { get; private set; }

	private void Awake()
	{
		Instance = this;
		TileInfoGUIPosition = FarPosition;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private Grid Grid
	{
		get { return GameManager.Instance.Grid; }
	}

	private ArrayList ToGridTiles(IEnumerable tiles)
	{
		ArrayList gridTiles = new ArrayList();
		foreach (SHTileModel tile in tiles)
		{
			gridTiles.Add(Grid.GetTile(tile.Id));
		}
		return gridTiles;
	}

	/// <summary>
	/// Takes every mark of the selected action off the board.
	/// </summary>
	public void ClearSelection()
	{
		Grid.ClearGroupState(SelectionGroup);
		Grid.ClearGroupState(ExtraGroup);
		Grid.ClearGroupState(AreaGroup);
		foreach (LurkPlace place in selectedLurkPlaces)
		{
			LurkZoneObject zone = GameManager.Instance.GetLurkZone(place.EntryPoint.Id);
			if (zone != null)
			{
				zone.DeselectForPlace();
			}
		}
		selectedLurkPlaces.Clear();
	}

	public void SelectUsualMoveTiles(SHUnit unit, List<SHTileModel> moveTiles, List<SHTileModel> battleTiles)
	{
		List<SHTileModel> tiles = new List<SHTileModel>();
		foreach (SHTileModel tile in moveTiles)
		{
			if (!battleTiles.Contains(tile))
			{
				tiles.Add(tile);
			}
		}
		Grid.SetGroupState(SelectionGroup, "move", ToGridTiles(tiles), unit, false);
	}

	public void SelectBattleTiles(SHUnit unit, List<SHTileModel> tiles)
	{
		Grid.SetGroupState(SelectionGroup, "battle", ToGridTiles(tiles), unit, false);
	}

	public void SelectTeammatesTiles(SHUnit unit, List<SHTileModel> tiles)
	{
		Grid.SetGroupState(SelectionGroup, "teammate", ToGridTiles(tiles), unit, false);
	}

	public void SelectFlameRange(ArrayList tiles)
	{
		Grid.SetGroupState(AreaGroup, "flame", ToGridTiles(tiles));
	}

	public void SelectPsiAreaRange(ArrayList tiles)
	{
		Grid.SetGroupState(AreaGroup, "psi", ToGridTiles(tiles));
	}

	public void ClearPsiAreaRange()
	{
		Grid.ClearGroupState(AreaGroup);
	}

	public void SelectConfirmationTile(SHTileModel tile, Material material)
	{
		ArrayList gridTiles = new ArrayList();
		GridTile gridTile = Grid.GetTile(tile.Id);
		gridTiles.Add(gridTile);
		Grid.SetGroupState(ConfirmationGroup, "confirm", gridTiles);
		ConfirmationMaterial = material;
		TileInfoGUIPosition = gridTile.GetObjectPosition();
	}

	public void DeselectConfirmation()
	{
		Grid.ClearGroupState(ConfirmationGroup);
		Grid.ClearGroupState(UnitGroup);
		ConfirmationMaterial = null;
	}

	public void ShowTileInfo(SHUnit unit, SHTileModel tile, SHUnitItem item, TileInfoView.TileInfoMode mode, int cost)
	{
		TileInfoGUIPosition = Grid.GetTile(tile.Id).GetObjectPosition();
		if (tileInfoView != null)
		{
			tileInfoView.gameObject.SetActive(true);
			tileInfoView.UpdateDisplay(unit, tile, item, mode, cost);
		}
	}

	public void HideTileInfo()
	{
		TileInfoGUIPosition = FarPosition;
		if (tileInfoView != null)
		{
			tileInfoView.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Marks a teammate the pointer is over.
	/// </summary>
	public void SelectHighlightUnit(SHUnit unit)
	{
		ArrayList gridTiles = new ArrayList();
		gridTiles.Add(Grid.GetTile(unit.SafeTile.Id));
		Grid.SetGroupState(UnitGroup, "highlight", gridTiles);
	}

	/// <summary>
	/// Marks the selected unit and brings it into the overview camera.
	/// </summary>
	public void SelectUnit(SHUnit unit)
	{
		ArrayList gridTiles = new ArrayList();
		GridTile gridTile = Grid.GetTile(unit.SafeTile.Id);
		gridTiles.Add(gridTile);
		Grid.SetGroupState(UnitGroup, "selected", gridTiles);
		CameraManager.Instance.OverviewCamera.PanTo(gridTile.GetObjectPosition(), false);
	}

	/// <summary>
	/// Offers the lurk zone's entry for placing a blip.
	/// </summary>
	public void SelectLurkPlace(LurkPlace place)
	{
		LurkZoneObject zone = GameManager.Instance.GetLurkZone(place.EntryPoint.Id);
		if (zone != null)
		{
			zone.SelectForPlace();
			selectedLurkPlaces.Add(place);
		}
	}
}
