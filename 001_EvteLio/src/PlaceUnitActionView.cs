/*
 * Handles the placement step for deploying units and blips. SelectAction works out which tiles can
 * take a placement in the current phase and highlights them. PerformAction turns a click into a
 * PlaceUnitAction through TryPlace, and ConfirmationTileChanged previews the chosen tile. Separate
 * branches cover PlaceUnitsPhase, EnterFromLurkZonePhase, BlipRevealPhase and
 * PlaceBlipsFromStackPhase; the stack phase works through lurk places instead of ordinary tiles.
 * SelectAction must run before PerformAction and CanUseSceneObject, because it fills entranceTiles
 * and sets stackPhase, which those later calls read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.Core;

using EvteLio;
using EvteLio.SpaceHulk.GUI;
using EvteLio.MissionControlSystem;

using Game;
using Game.Model.Actions;
using Game.Model;


/// <summary>
/// The PlaceUnitActionView class.
/// </summary>
public class PlaceUnitActionView : ActionView
{
	/// <summary>
	/// Set by SelectAction when a PlaceBlipsFromStackPhase is found. It switches tile selection to
	/// lurk places, gates CanUseSceneObject and turns on the AP cost preview in
	/// ConfirmationTileChanged.
	/// </summary>
	private bool stackPhase = false;

	/// <summary>
	/// True only in the stack phase while the phase reports Start. In that case lurk places are
	/// highlighted, but no grid tile is added as usable.
	/// </summary>
	private bool startPlace = false;

	/// <summary>
	/// Tiles of every lurk place found in the stack phase, rebuilt on each SelectAction. A clicked
	/// lurk_ scene object is accepted only if its tile is in this list.
	/// </summary>
	private ArrayList entranceTiles = new ArrayList();


    /// <summary>
    /// Initializes a new instance of the <see cref="PlaceUnitActionView"/> class.
    /// </summary>
    public PlaceUnitActionView()
    {
    }

    /// <summary>
    /// See <see cref="ActionView.IsAvaliable"/>. Action will be displayed in action menu only if this
    /// method returns true.
    /// </summary>
    public override bool IsAvaliable(params object[] args)
    {
        // Offered only when the current phase names this view type as its default action view.
        return ((SHModel.Instance.Phase.DefaultActionViewType == this.GetType()));
    }

    /// <summary>
    /// Calculates if action can be performed.
    /// </summary>
    public override void UpdateRestrictions()
    {
        return;
    }

    /// <summary>
    /// See <see cref="ActionView.BeforeSelectAction"/>.
    /// </summary>
    public override bool BeforeSelectAction(ActionView previousActionView, params object[] args)
    {
        return false; //indicates whether Select should be called (now deselect only)
    }

    /// <summary>
    /// Put actionView into selected state and prepare for PerformAction
    /// </summary>
    public override void SelectAction(params object[] args)
    {
        ArrayList gridSelection = new ArrayList();
        Grid grid = GameManager.Instance.Grid;
        Player player = Combat.TurnController.GetCurrentPlayer();

        // Cleared first so that lurk places from an earlier selection are no longer accepted by
        // CanUseSceneObject or PerformAction.
        entranceTiles.Clear();

        PlaceBlipsFromStackPhase phase = SHModel.Instance.GetPhase<PlaceBlipsFromStackPhase>();
        // A non-null result from GetPhase marks the stack phase; there, placement targets come
        // from lurk places rather than from SelectUsableTiles.
        stackPhase = (phase != null);
        startPlace = (stackPhase && phase.Start);

        Dictionary<int, SHTileModel> losTiles = null;
        ArrayList availTiles = null;

        if (!stackPhase)
        {
            SelectUsableTiles(player);
            availTiles = usableTiles;
        }
        else
        {
            // usableTiles is rebuilt below from lurk places, so earlier entries are dropped.
            // losTiles holds the marines' line-of-sight tiles, which are used to test each place.
            usableTiles.Clear();
            losTiles = ActionHelper.Instance.GetMarinesLosTiles();
            availTiles = SHModel.Instance.GetAvailableLurkPlacesTiles();
        }

		foreach (SHTileModel tile in availTiles)
		{
			if (!stackPhase)
			{
				GridTile gTile = grid.GetTile(tile.Id);
				gridSelection.Add(gTile);
			}
			else
			{
				LurkPlace place = SHModel.Instance.GenestealerData.GetLurkPlace(tile.Id);

				ViewManager.Instance.SelectLurkPlace(place);

				entranceTiles.Add(tile);

				// Every lurk place is selected and stored as an entrance. It also becomes a
				// usable, highlighted tile, but only after the start placement, only if it can
				// take a blip given the marines' line of sight, and only if no marine is near.
				// During Start, entranceTiles gets all places while usableTiles stays empty.
				if (!startPlace && place.IsAvailableToEnterBlipFrom(losTiles) && !place.HasMarinesNear())
				{
					usableTiles.Add(tile);

					GridTile gTile = grid.GetTile(tile.Id);
					gridSelection.Add(gTile);
				}
			}
		}

        // Skips the group state call when nothing qualified, for example during the start
        // placement of the stack phase.
        if (gridSelection.Count > 0)
            grid.SetGroupState("selectionExtra", "selectedDeploy", gridSelection);
    }

    /// <summary>
    /// Fills usableTiles for the non-stack phases. If none of the three checked phases is active,
    /// usableTiles keeps its previous contents.
    /// </summary>
    private void SelectUsableTiles(Player player)
    {
        if (SHModel.Instance.IsPhase<PlaceUnitsPhase>())
        {
            var phase = SHModel.Instance.GetPhase<PlaceUnitsPhase>();
            // Marine spawn points of the phase's squad; a new list replaces any previous one.
            usableTiles = new ArrayList(SHModel.Instance.GetMarineSpawnPoints(phase.Squad));
        }
        else if (SHModel.Instance.IsPhase<EnterFromLurkZonePhase>())
        {
            var phase = SHModel.Instance.GetPhase<EnterFromLurkZonePhase>();
            if (usableTiles == null)
                usableTiles = new ArrayList();
            else
                usableTiles.Clear();
            // Only the entering unit's own tile is usable.
            usableTiles.Add(phase.Unit.SafeTile);
        }
        else if (SHModel.Instance.IsPhase<BlipRevealPhase>())
        {
            int dummy;
            List<SHTileModel> freeTiles;

            // The remaining unit count is not needed here, only the free tiles.
            GetFreeTilesToReveal(out dummy, out freeTiles);

            if (usableTiles == null)
                usableTiles = new ArrayList(freeTiles);
            else
            {
                usableTiles.Clear();
                usableTiles = new ArrayList(freeTiles);
            }

            BlipRevealPhase blipRevealPhase = SHModel.Instance.GetPhase<BlipRevealPhase>();

            // Tiles already holding units placed for this blip are added as well, each at most
            // once.
            List<SHUnit> placedUnits = SHModel.Instance.GetPlacedUnitsForBlip(blipRevealPhase.Blip);
            foreach (SHUnit unit in placedUnits)
            {
                SHTileModel safeTile = unit.SafeTile;

                if (!usableTiles.Contains(safeTile))
                    usableTiles.Add(safeTile);
            }
        }
    }

    /// <summary>
    /// Returns a zero count and an empty list outside a BlipRevealPhase. Otherwise remainUnitsCount
    /// is the capacity minus the units already placed for the blip; for example, capacity 3 with 1
    /// placed gives 2. freeTiles keeps only the empty tiles among those GetTilesToPlaceVoluntary
    /// returns for that count around the blip tile.
    /// </summary>
    public static void GetFreeTilesToReveal(out int remainUnitsCount, out List<SHTileModel> freeTiles)
    {
        freeTiles = new List<SHTileModel>();
        remainUnitsCount = 0;

        BlipRevealPhase blipRevealPhase = SHModel.Instance.Phase as BlipRevealPhase;

        if (blipRevealPhase == null)
            return;

        int capacity = blipRevealPhase.Capacity;
        remainUnitsCount = capacity - SHModel.Instance.GetPlacedUnitsForBlip(blipRevealPhase.Blip).Count;

        ArrayList container = BlipRevealAction.GetTilesToPlaceVoluntary(blipRevealPhase.BlipTile, remainUnitsCount);

        foreach (SHTileModel safeTile in container)
        {
            if (!safeTile.IsEmpty())
                continue;

            freeTiles.Add(safeTile);
        }
    }

    /// <summary>
    /// Returns null when none of the three phases is active, and an empty list in the stack phase.
    /// </summary>
    public static ArrayList GetUnitsToPlace()
    {
        ArrayList unitsToDeploy = null;

        if (SHModel.Instance.IsPhase<PlaceUnitsPhase>())
        {
            PlaceUnitsPhase phase = SHModel.Instance.GetPhase<PlaceUnitsPhase>();

            unitsToDeploy = new ArrayList(phase.Squad.Units);
        }
        else if (SHModel.Instance.IsPhase<BlipRevealPhase>())
        {
            BlipRevealPhase phase = SHModel.Instance.GetPhase<BlipRevealPhase>();

            unitsToDeploy = new ArrayList(SHModel.Instance.GetAllUnitsForBlip(phase.Blip));
        }
		else if (SHModel.Instance.IsPhase<PlaceBlipsFromStackPhase>())
		{
			unitsToDeploy = new ArrayList();
		}

        return unitsToDeploy;
    }

    /// <summary>
    /// Performs action of this action view. All needed data is in actionData.
    /// </summary>
    public override void PerformAction(Hashtable actionData)
    {
        GameObject sceneObject = actionData.Read<GameObject>("obj");

		// Clicks on lurk_ scene objects are handled here and always end the method. Only a
		// Faction2 player in the stack phase can place, and only at a lurk place recorded by
		// SelectAction. The tile id is the part after the first underscore, so lurk_12 gives tile
		// 12.
		if ((sceneObject != null) && sceneObject.name.StartsWith("lurk_"))
        {
            //deploy blip
            if (SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction2)
            {
                if (SHModel.Instance.IsPhase<PlaceBlipsFromStackPhase>())
                {
                    int id = DataHelper.ParseInt(sceneObject.name.Split('_')[1]);
                    SHTileModel tile = SHModel.Instance.GetTile(id);

					if (entranceTiles.Contains(tile))
					{
						// No unit and no immediate flag; the lurk entrance tile itself is passed
						// to PlaceUnitAction.
						TryPlace(null, tile, false);
					}
                }
            }

            return;
        }


        // For all other clicks the target tile comes from actionData, while the unit depends on
        // the phase.
        SHTileModel safeTile = actionData["tile"] as SHTileModel;

        SHUnit unitToDeploy = null;
        bool placeImmediately = false;

        //deploy marine
        if (SHModel.Instance.IsPhase<PlaceUnitsPhase>())
        {
            // Marine placement takes the unit chosen in the in-game GUI.
            unitToDeploy = IngameGUIManager.Instance.GetUnitToDeploy();
        }
        //deploy blip
        else if (SHModel.Instance.IsPhase<BlipRevealPhase>())
        {
            BlipRevealPhase phase = SHModel.Instance.GetPhase<BlipRevealPhase>();
            List<SHUnit> unplacedUnits = SHModel.Instance.GetUnplacedUnitsForBlip(phase.Blip);

            // Blip reveal places the first unplaced unit for the blip; with none left, a null unit
            // is still sent.
            if (unplacedUnits.Count > 0)
                unitToDeploy = unplacedUnits[0];
            else
                unitToDeploy = null;
        }
        else if (SHModel.Instance.IsPhase<PlaceBlipsFromStackPhase>())
        {
            PlaceBlipsFromStackPhase phase = SHModel.Instance.GetPhase<PlaceBlipsFromStackPhase>();

            // In the stack phase, placing after the start step is immediate.
            placeImmediately = !phase.Start;
            unitToDeploy = null;
        }

        ViewManager.Instance.DeselectConfirmation();
        TryPlace(unitToDeploy, safeTile, placeImmediately);
    }

    /// <summary>
    /// A Faction1 unit whose squad is not in the deploy zone of the target tile is not placed; the
    /// camera pans to that squad's zone instead. Other units, including null, go straight to
    /// PlaceUnitAction.
    /// </summary>
    private void TryPlace(SHUnit unit, SHTileModel tile, bool placeImmediately)
    {
        if ((unit != null) && (unit.Faction == UnitFaction.Faction1))
        {
            DeployZoneEntity zone = tile.GetZone<DeployZoneEntity>();

            if (!zone.HasSquad(unit.Squad))
            {
                PanToSquad(unit.Squad);
                return;
            }
        }

        ActionManager.Instance.PerformAction(new PlaceUnitAction(unit, tile, placeImmediately));
    }

    /// <summary>
    /// Logs an error and returns if the squad has no deploy zone. Otherwise it pans the overview
    /// camera to the grid position of the zone's tile.
    /// </summary>
    public static void PanToSquad(Squad squad)
    {
        DeployZoneEntity zone = SHModel.Instance.GetDeployZoneForSquad(squad);

        if (zone == null)
        {
            Debug.LogError("Deploy zone for squad not found: " + squad.Id);
            return;
        }

        SHTileModel tile = zone.GetZoneTile();

        Vector3 position = GameManager.Instance.Grid.GetTile(tile.Id).GetObjectPosition();

        CameraManager.Instance.OverviewCamera.PanTo(position, false);
    }

    /// <summary>
    /// Occurs when confirmation tile is changed for selected view.
    /// </summary>
    /// <param name="tile"></param>
    public override void ConfirmationTileChanged(SHTileModel tile)
    {
        ViewManager.Instance.SelectConfirmationTile(tile, ViewManager.Instance.deployTileSelectorMat);

        AudioHandler.Instance.PlayAudio(GUIAudio.Instance.MovementSelect, GameManager.Instance.Grid.GetTile(tile.Id).GetObjectPosition());

        // In the stack phase the preview shows an AP cost of 1, or 2 when the tile has a door that
        // is neither opened nor crashed.
        if (stackPhase)
        {
            int apCost = 1;

            var door = tile.GetLevelObject<SHDoor>();

            if ((door != null) && (!door.Opened) && (!door.Crashed))
                ++apCost;

            ViewManager.Instance.ShowTileInfo(null, tile, null, TileInfoView.TileInfoMode.Place, apCost);
        }
    }

	/// <summary>
	/// Accepts only lurk_ objects, only during the stack phase, and only if their tile was recorded
	/// in entranceTiles by the last SelectAction.
	/// </summary>
	public override bool CanUseSceneObject(GameObject sceneObject)
	{
		if (!stackPhase)
			return false;

		if (!sceneObject.name.StartsWith("lurk_"))
			return false;
		
		int id = DataHelper.ParseInt(sceneObject.name.Split('_')[1]);
		SHTileModel tile = SHModel.Instance.GetTile(id);
		return entranceTiles.Contains(tile);
	}

    /// <summary>
    /// Occurs when current action was cancelled.
    /// </summary>
    public override void CancelAction()
    {
    }

    public override bool HandleSceneClicks()
    {
        return true;
    }
}
