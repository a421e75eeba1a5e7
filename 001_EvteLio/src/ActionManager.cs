using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

/// <summary>
/// Keeps the action views of the mission and the one that is selected. Input picks a view, the
/// view chooses its tile or object, and PerformAction hands the game action to the model; the
/// EventManager then plays the results and gives input back.
/// </summary>
public class ActionManager : IActionManager
{
	private static ActionManager instance;

	private List<ActionView> actionViews = new List<ActionView>();
	private Dictionary<string, object> restrictedActions = new Dictionary<string, object>();
	private ActionView currentActionView;
	private object[] currentArguments = new object[0];
	private SHTileModel tileToConfirm;
	private SHTileModel lastConfirmationTile;

	public static ActionManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ActionManager();
				instance.InitActionViews();
			}
			return instance;
		}
	}

	public Dictionary<string, object> RestrictedActions
	{
		get { return restrictedActions; }
	}

	public ActionView CurrentActionView
	{
		get { return currentActionView; }
	}

	public SHTileModel LastConfirmationTile
	{
		get { return lastConfirmationTile; }
	}

	public string RefuseMessage { get; set; }

	public Type RequestedActionViewType { get; set; }

	public object[] RequestedActionArguments { get; set; }

	public SHTileModel TileToConfirm
	{
		get { return tileToConfirm; }
		set
		{
			tileToConfirm = value;
			if (value != null)
			{
				lastConfirmationTile = value;
			}
		}
	}

	/// <summary>
	/// Builds one instance of every ActionView class.
	/// </summary>
	public void InitActionViews()
	{
		actionViews.Clear();
		foreach (Type type in typeof(ActionView).Assembly.GetTypes())
		{
			if (type.IsSubclassOf(typeof(ActionView)) && !type.IsAbstract)
			{
				actionViews.Add((ActionView)Activator.CreateInstance(type));
			}
		}
	}

	public ActionView FindActionView(Type actionViewType)
	{
		return actionViews.Find(v => v.GetType() == actionViewType);
	}

	public void Cleanup()
	{
		ClearState();
		restrictedActions.Clear();
		RequestedActionViewType = null;
		RequestedActionArguments = null;
		instance = null;
	}

	public void ClearState()
	{
		if (currentActionView != null)
		{
			currentActionView.CancelAction();
		}
		currentActionView = null;
		currentArguments = new object[0];
		TileToConfirm = null;
		ClearSelection();
	}

	private void ClearSelection()
	{
		if (ViewManager.Instance != null)
		{
			ViewManager.Instance.DeselectConfirmation();
			ViewManager.Instance.HideTileInfo();
			ViewManager.Instance.ClearSelection();
		}
	}

	/// <summary>
	/// A new turn or a finished action: the requested view is selected if there is one, otherwise
	/// the phase's default.
	/// </summary>
	public void TurnStarted()
	{
		ClearState();
		if (RequestedActionViewType != null)
		{
			Type type = RequestedActionViewType;
			object[] args = RequestedActionArguments ?? new object[0];
			RequestedActionViewType = null;
			RequestedActionArguments = null;
			if (SafeSelectActionView(type, args) == SelectActionResult.Selected)
			{
				return;
			}
		}
		SelectPlayerUnit();
	}

	/// <summary>
	/// Selects the default view: the phase's own view, the move view for a unit with AP left, or
	/// the unit selection.
	/// </summary>
	public void SelectPlayerUnit()
	{
		if (SHModel.Instance == null || SHModel.Instance.Phase == null)
		{
			return;
		}
		Type phaseView = SHModel.Instance.Phase.DefaultActionViewType;
		if (phaseView != null)
		{
			SelectActionView(FindActionView(phaseView), new object[0]);
			return;
		}
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		if (unit != null && IsAvailable(typeof(MoveActionView)))
		{
			SelectActionView(FindActionView(typeof(MoveActionView)), new object[0]);
		}
		else
		{
			SelectActionView(FindActionView(typeof(SelectUnitActionView)), new object[0]);
		}
	}

	public void RestrictAction(string action, object hintMessage)
	{
		restrictedActions[action] = hintMessage;
	}

	public void AllowAllActions()
	{
		restrictedActions.Clear();
	}

	/// <summary>
	/// A click on nothing drops a view that is not a default one.
	/// </summary>
	public void ProcessEmptyClick()
	{
		if (StateManager.State != GameStates.UserInput)
		{
			return;
		}
		ProcessTileOut();
		if (currentActionView != null && !currentActionView.CanDefault())
		{
			SelectPlayerUnit();
		}
	}

	public SelectActionResult SafeSelectActionView(Type actionViewType, params object[] args)
	{
		if (StateManager.State != GameStates.UserInput || !IsAvailable(actionViewType, args))
		{
			return SelectActionResult.Refused;
		}
		return SelectActionView(FindActionView(actionViewType), args);
	}

	/// <summary>
	/// Selecting the view that is already selected with the same arguments deselects it.
	/// </summary>
	public SelectActionResult SafeSelectAction(Type type, params object[] args)
	{
		if (currentActionView != null && currentActionView.GetType() == type && currentActionView.CompareArguments(currentArguments, args))
		{
			if (StateManager.State != GameStates.UserInput)
			{
				return SelectActionResult.Refused;
			}
			SelectPlayerUnit();
			return SelectActionResult.Deselected;
		}
		return SafeSelectActionView(type, args);
	}

	private SelectActionResult SelectActionView(ActionView view, object[] args)
	{
		if (view == null)
		{
			return SelectActionResult.Refused;
		}
		if (view == currentActionView && !view.BeforeSelectAction(currentActionView, args))
		{
			return SelectActionResult.Selected;
		}

		ClearState();
		currentActionView = view;
		currentArguments = args;
		view.UpdateRestrictions();

		if (view.IsImmediate())
		{
			view.PerformAction(new Hashtable());
		}
		else
		{
			view.SelectAction(args);
		}
		return SelectActionResult.Selected;
	}

	/// <summary>
	/// The selected view did not turn the input into an action: input goes on with it.
	/// </summary>
	public void RefuseAction()
	{
		if (!string.IsNullOrEmpty(RefuseMessage))
		{
			Debug.Log(RefuseMessage);
			RefuseMessage = null;
		}
		TileToConfirm = null;
		StateManager.State = GameStates.UserInput;
		if (currentActionView == null || currentActionView.IsImmediate())
		{
			SelectPlayerUnit();
		}
	}

	/// <summary>
	/// Hands the action to the model. The model's update message starts the EventManager; an
	/// action the model refuses sends none, and input goes back to the player.
	/// </summary>
	public void PerformAction(IAction action)
	{
		StateManager.State = GameStates.Processing;
		TileToConfirm = null;
		ClearSelection();

		int updates = EventManager.Instance.ModelUpdates;
		GameController.Instance.RecordUndoState(action);
		Combat.ActionResolver.PerformAction(action);
		if (EventManager.Instance.ModelUpdates == updates)
		{
			RefuseAction();
		}
	}

	public bool IsAvailable(Type actionViewType, params object[] args)
	{
		if (restrictedActions.ContainsKey(actionViewType.Name))
		{
			return false;
		}
		ActionView view = FindActionView(actionViewType);
		return view != null && view.IsAvaliable(args);
	}

	public bool CanUseTile(GridTile tile)
	{
		if (tile == null || currentActionView == null)
		{
			return false;
		}
		return currentActionView.CanUseTile(SHModel.Instance.GetTile(tile.GetId()));
	}

	/// <summary>
	/// Moves the confirmation one tile on the board in the direction of angle (degrees, 0 is
	/// north).
	/// </summary>
	public void NextTile(float angle)
	{
		SHTileModel from = TileToConfirm;
		if (from == null)
		{
			SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
			if (unit == null)
			{
				return;
			}
			from = unit.SafeTile;
		}
		int di = -Mathf.RoundToInt(Mathf.Cos(angle * Mathf.Deg2Rad));
		int dj = Mathf.RoundToInt(Mathf.Sin(angle * Mathf.Deg2Rad));
		GridTile next = GameManager.Instance.Grid.GetTile(from.IPos + di, from.JPos + dj);
		if (next != null)
		{
			TileOvered(next);
		}
	}

	public bool TileOvered(GridTile mainTile)
	{
		if (StateManager.State != GameStates.UserInput || !CanUseTile(mainTile))
		{
			return false;
		}
		SHTileModel tile = SHModel.Instance.GetTile(mainTile.GetId());
		if (tile != TileToConfirm)
		{
			TileToConfirm = tile;
			currentActionView.ConfirmationTileChanged(tile);
		}
		return true;
	}

	public void ProcessTileOut()
	{
		TileToConfirm = null;
		if (ViewManager.Instance != null)
		{
			ViewManager.Instance.DeselectConfirmation();
			ViewManager.Instance.HideTileInfo();
		}
	}

	/// <summary>
	/// True while an alien unit that was activated this turn still has AP to spend.
	/// </summary>
	public bool IsUnfinishedGSUnitTurn()
	{
		SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
		return unit != null && unit.Faction == UnitFaction.Faction2 && unit.ActiveForTurn && unit.AP > 0;
	}

	/// <summary>
	/// A click or hold on a usable tile first sets it for confirmation; a click on the tile
	/// already set performs the action; in the move view, a click next to the unit's own confirmed
	/// tile turns the unit in place.
	/// </summary>
	public void TileClicked(GridTile gridTile, TileClickType clickType)
	{
		if (StateManager.State != GameStates.UserInput || !CanUseTile(gridTile))
		{
			if (clickType == TileClickType.Click)
			{
				ProcessEmptyClick();
			}
			return;
		}
		SHTileModel tile = SHModel.Instance.GetTile(gridTile.GetId());
		if (clickType == TileClickType.Click && tile == TileToConfirm)
		{
			Hashtable data = new Hashtable();
			data["tile"] = tile;
			currentActionView.PerformAction(data);
		}
		else if (clickType == TileClickType.Over)
		{
			TileOvered(gridTile);
		}
		else if (clickType != TileClickType.Click || currentActionView != MoveActionView.Instance || !MoveActionView.Instance.TurnInPlace(TileToConfirm, tile))
		{
			TileToConfirm = tile;
			currentActionView.ConfirmationTileSet(tile);
		}
	}

	/// <summary>
	/// Hands a clicked scene object to the selected view; false when the view does not take it.
	/// </summary>
	public bool SceneObjectClicked(GameObject sceneObject)
	{
		if (StateManager.State != GameStates.UserInput || currentActionView == null || !currentActionView.HandleSceneClicks()
			|| !currentActionView.CanUseSceneObject(sceneObject))
		{
			return false;
		}
		Hashtable data = new Hashtable();
		data["obj"] = sceneObject;
		currentActionView.PerformAction(data);
		return true;
	}
}
