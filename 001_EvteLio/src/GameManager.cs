using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

/// <summary>
/// Runs a mission's view: PlayGame goes through the loading scene into the game scene, where
/// this builds the board, the units and the level art, fades in and hands the first turn to the
/// player. After each action's events it updates the board and the panels. Exit and Restart
/// leave the mission.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Scene that shows the loading screen and loads the game scene.
	/// </summary>
	public const string LoadingScene = "LevelLoading";

	/// <summary>
	/// Scene that frees the mission and goes back to the main menu.
	/// </summary>
	public const string UnloadScene = "UnloadResources";

	public GameObject lurkZonePrefab;

	private Dictionary<int, LurkZoneObject> lurkZones = new Dictionary<int, LurkZoneObject>();
	private bool skipUpdateView;

	public static GameManager Instance { get; private set; }

	public Grid Grid { get; private set; }

	/// <summary>
	/// Share of the mission view built so far, 0 to 1, for the loading bar.
	/// </summary>
	public float LoadProgress { get; private set; }

	public static void PlayGame()
	{
		Scenes.LoadLevelWithEmpty(LoadingScene);
	}

	/// <summary>
	/// Leaves the mission for the main menu. gameFinished tells a mission that was played to its
	/// end from one the player quit.
	/// </summary>
	public static void Exit(bool gameFinished)
	{
		if (!gameFinished)
		{
			Debugger.Log(4, "Mission left before its end: " + SHModel.Instance.LevelName);
		}
		MissionController.Instance.lastMission = SHModel.Instance.LevelName;
		Cleanup();
		Scenes.LoadLevelWithEmpty(UnloadScene);
	}

	/// <summary>
	/// Starts the same mission again with the same settings.
	/// </summary>
	public static void Restart()
	{
		SHModel model = SHModel.Instance;
		string levelName = model.LevelName;
		GameType gameType = model.CurrentGameType;
		GameDifficulty difficulty = model.CurrentGameDifficulty;
		int slot = model.SlotNum;

		Cleanup();
		Combat.Model = new SHModel();
		SHModel.Instance.Init(levelName, gameType, difficulty, slot);
		PlayGame();
	}

	/// <summary>
	/// Shows the model that is set now, after it was put back from a save.
	/// </summary>
	public static void Reload()
	{
		Cleanup();
		PlayGame();
	}

	private static void Cleanup()
	{
		ActionManager.Instance.Cleanup();
		UnitManager.ClearInstances();
		StateManager.State = GameStates.None;
	}

	private void Awake()
	{
		Instance = this;
		Grid = new Grid();
		LoadProgress = 0f;
		StateManager.State = GameStates.None;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private IEnumerator Start()
	{
		// The other managers of the game scene have started once this first frame is over.
		yield return null;
		SceneManager.FlagFixBugLoading++;

		LevelStorage.Instance.ViewLoader.InstantiateLevel();
		GridModel gridModel = SHModel.Instance.Grid;
		Grid.Build(gridModel.M, gridModel.N);
		LoadProgress = 0.3f;
		SceneManager.FlagFixBugLoading++;
		yield return null;

		foreach (GameUnit unit in SHModel.Instance.Units)
		{
			UnitManager.GetInstance(unit as SHUnit).UpdateUnit();
		}
		foreach (GameUnit unit in SHModel.Instance.ObjectUnits)
		{
			UnitManager.GetInstance(unit as SHUnit).UpdateUnit();
		}
		CreateLurkZones();
		ActionManager.Instance.InitActionViews();
		LoadProgress = 0.6f;

		// The level art may load now that the board and the units stand.
		SceneManager.FlagFixBugLoading++;
		while (SceneManager.Instance.async == null || !SceneManager.Instance.async.isDone)
		{
			yield return null;
		}
		LoadProgress = 1f;

		UpdateTileStateObjects();
		IngameGUIManager.Instance.FadeInOnGameStart();
		UpdateView();
	}

	/// <summary>
	/// While the computer plays, each frame with no events left to play lets the AI take its next
	/// step; the events of its actions then play as the player's do. The mission's time counts
	/// while the combat is in progress.
	/// </summary>
	private void Update()
	{
		if (Combat.State == CombatState.Game)
		{
			SHModel.Instance.GameDuration += Time.deltaTime;
		}
		if (StateManager.State == GameStates.AIInput && !EventManager.Instance.IsProcessing && Game.AI.AIDecisionHandler.Instance != null)
		{
			Game.AI.AIDecisionHandler.Instance.Step();
		}
	}

	private void CreateLurkZones()
	{
		foreach (LurkPlace place in SHModel.Instance.GenestealerData.LurkPlaces.Values)
		{
			GameObject zoneObject = lurkZonePrefab != null ? (GameObject)Instantiate(lurkZonePrefab) : new GameObject();
			zoneObject.name = "lurkZone_" + place.EntryPoint.Id;
			LurkZoneObject zone = zoneObject.GetComponent<LurkZoneObject>();
			if (zone == null)
			{
				zone = zoneObject.AddComponent<LurkZoneObject>();
			}
			lurkZones[place.EntryPoint.Id] = zone;
		}
	}

	/// <summary>
	/// The lurk zone whose entry is the tile, or null.
	/// </summary>
	public LurkZoneObject GetLurkZone(int tileId)
	{
		LurkZoneObject zone;
		return lurkZones.TryGetValue(tileId, out zone) ? zone : null;
	}

	/// <summary>
	/// Shows what the model holds on one tile: its lurk zone and its units' places.
	/// </summary>
	public void UpdateTileState(SHTileModel tile)
	{
		LurkPlace place = SHModel.Instance.GenestealerData.GetLurkPlace(tile.Id);
		if (place != null)
		{
			LurkZoneObject zone = GetLurkZone(tile.Id);
			if (zone != null)
			{
				zone.UpdateInfo(place);
			}
		}
		if (!tile.IsEmpty())
		{
			UnitManager.GetInstance(tile.Unit).UpdateUnit();
		}
	}

	/// <summary>
	/// Shows the state of the board's objects: the lurk zones and every unit.
	/// </summary>
	public void UpdateTileStateObjects()
	{
		foreach (LurkPlace place in SHModel.Instance.GenestealerData.LurkPlaces.Values)
		{
			LurkZoneObject zone = GetLurkZone(place.EntryPoint.Id);
			if (zone != null)
			{
				zone.UpdateInfo(place);
			}
		}
		foreach (GameUnit unit in SHModel.Instance.Units)
		{
			UnitManager um = UnitManager.GetInstance(unit as SHUnit);
			if (um.AsyncEvent == null)
			{
				um.UpdateUnit();
			}
		}
	}

	/// <summary>
	/// The next view update after the current events is left out.
	/// </summary>
	public void SkipUpdateView()
	{
		skipUpdateView = true;
	}

	/// <summary>
	/// Called when all events of an action have played: the board and the panels show the model,
	/// the debriefing comes up at the end of the game, and the next input is handed out.
	/// </summary>
	public void UpdateView()
	{
		if (skipUpdateView)
		{
			skipUpdateView = false;
		}
		else
		{
			UpdateTileStateObjects();
		}

		if (Combat.State == CombatState.Finished || Combat.State == CombatState.Draw)
		{
			StateManager.State = GameStates.None;
			IngameGUIManager.Instance.ShowDebriefing();
			return;
		}

		Player player = SHTurnController.Instance.GetCurrentPlayer();
		if (player.Controller == UnitControllerType.AI)
		{
			StateManager.State = GameStates.AIInput;
			InputManager.Instance.DisableControls();
		}
		else
		{
			StateManager.State = GameStates.UserInput;
			InputManager.Instance.EnableControls();
			ActionManager.Instance.TurnStarted();
			// The marines' turn timer runs from here; ending the turn, or the time running out, stops it.
			if (player.Faction == UnitFaction.Faction1 && SHModel.Instance.IsPhase<GarroTix.NetworkedCombatSystem.Model.Phases.GamePhase>())
			{
				IngameGUIManager.Instance.StartTmer();
			}
		}
		IngameGUIManager.Instance.UpdateGUI();
	}

	/// <summary>
	/// Waits until no unit still plays an event of its own.
	/// </summary>
	public IEnumerator WaitAsyncEventsCoroutine()
	{
		while (UnitManager.HasAsyncEvents())
		{
			yield return null;
		}
	}
}
