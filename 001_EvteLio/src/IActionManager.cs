/*
 * Contract for the component that manages player actions. It builds action views and looks them up
 * by type, selects views or actions with optional arguments, and restricts actions with hint
 * messages. It also tracks a tile awaiting confirmation and reacts to tile hover, tile exit and
 * empty clicks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;

public interface IActionManager
{

    Dictionary<String, object> RestrictedActions { get; }
    ActionView CurrentActionView { get; }
    SHTileModel LastConfirmationTile { get; }
    string RefuseMessage { get; set; }

  Type RequestedActionViewType { get; set; }
  object[] RequestedActionArguments { get; set; }

	void InitActionViews();
	ActionView FindActionView(Type actionViewType);
	void Cleanup();
  void ClearState();
	void TurnStarted();
  void SelectPlayerUnit();

  void RestrictAction(string action, object hintMessage);
  void AllowAllActions();
  void ProcessEmptyClick();

	// ACTIONS

  SelectActionResult SafeSelectActionView(Type actionViewType, params object[] args);
  /// <summary>
  /// Both safe selection methods report Selected, Deselected or Refused, the three
  /// SelectActionResult values.
  /// </summary>
  SelectActionResult SafeSelectAction(Type type, params object[] args);
  void RefuseAction();
	void PerformAction(GarroTix.NetworkedCombatSystem.IAction action);
	SHTileModel TileToConfirm { get; set; }
	/// <summary>
	/// Takes the same view type and argument list as SafeSelectActionView.
	/// </summary>
	bool IsAvailable(Type actionViewType, params object[] args);
  bool CanUseTile(GridTile tile);
  void NextTile(float angle);
  bool TileOvered(GridTile mainTile);
  void ProcessTileOut();
  bool IsUnfinishedGSUnitTurn();
}
