using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

/// <summary>
/// Base of the in-mission actions the player picks: a view tells whether its action is available,
/// marks the tiles it can use when selected, and turns the chosen tile or scene object into a game
/// action through the ActionManager.
/// </summary>
public abstract class ActionView
{
	/// <summary>
	/// Tiles the selected view accepts; ActionManager.CanUseTile asks this list.
	/// </summary>
	protected ArrayList usableTiles = new ArrayList();

	protected TurnController TurnController
	{
		get { return Combat.TurnController; }
	}

	public abstract bool IsAvaliable(params object[] args);

	/// <summary>
	/// Put the view into selected state and prepare for PerformAction.
	/// </summary>
	public abstract void SelectAction(params object[] args);

	/// <summary>
	/// Performs the action with the chosen "tile" or scene object "obj" in actionData.
	/// </summary>
	public abstract void PerformAction(Hashtable actionData);

	/// <summary>
	/// True for views the ActionManager may fall back to when nothing else is selected.
	/// </summary>
	public virtual bool CanDefault()
	{
		return true;
	}

	/// <summary>
	/// True when the action runs as soon as it is selected, without a target.
	/// </summary>
	public virtual bool IsImmediate()
	{
		return false;
	}

	/// <summary>
	/// Called on the view being selected again with the view selected before; true means Select
	/// runs again.
	/// </summary>
	public virtual bool BeforeSelectAction(ActionView previousActionView, params object[] args)
	{
		return true;
	}

	public virtual bool CanUseTile(SHTileModel tile)
	{
		return usableTiles != null && usableTiles.Contains(tile);
	}

	public virtual bool CanUseSceneObject(GameObject sceneObject)
	{
		return false;
	}

	public virtual void ConfirmationTileSet(SHTileModel tile)
	{
		ConfirmationTileChanged(tile);
	}

	public virtual void ConfirmationTileChanged(SHTileModel tile)
	{
		ViewManager.Instance.SelectConfirmationTile(tile, ViewManager.Instance.moveTileSelectorMat);
	}

	/// <summary>
	/// True when clicks on scene objects go to this view.
	/// </summary>
	public virtual bool HandleSceneClicks()
	{
		return false;
	}

	/// <summary>
	/// Tells whether two selections of this view are the same one.
	/// </summary>
	public virtual bool CompareArguments(object[] args1, object[] args2)
	{
		return true;
	}

	public virtual void CancelAction()
	{
	}

	public virtual void UpdateRestrictions()
	{
	}
}
