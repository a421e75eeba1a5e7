/*
 * Decides whose turn it is and which unit is selected, working on TurnController's
 * currentPlayerNum and currentUnitNum. InitValues picks the first player of startFaction and sets
 * turnsCount to startTurn. SwitchToNextTurn moves to the next player, skips Faction1 players with
 * no living units, and selects the new player's first eligible unit. When a unit finishes,
 * FinishUnitTurnHandler tries another unit of the same player, and in single games it ends a
 * Faction2 turn once none is left. EndTurn, SetPlayerTurn and SelectUnitQueued store a TCQueueData
 * in queuedAction instead of acting at once, and its Execute later calls back into this
 * controller.
 */
using UnityEngine;
using System.Collections;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	///	Combat Turns Controller
	/// </summary>
	[System.Serializable]
	public class SHTurnController : TurnController, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// The as-cast yields null when the combat's controller is some other TurnController.
		/// </summary>
		public static SHTurnController Instance
		{
			get { return Combat.TurnController as SHTurnController; }
		}
		
		/// <summary>
		/// Defers selection of a given unit. It runs through SHModel.TurnController and can reach
		/// the private SelectUnit because this class is nested.
		/// </summary>
		private class SelectUnitData : TCQueueData
		{
			private GameUnit unit;
			
			public SelectUnitData(GameUnit unit)
			{
				this.unit = unit;
			}
			
			public override void Execute()
			{
				SHModel.TurnController.SelectUnit(unit as SHUnit);
			}
		}
		
		private class FinishPlayerTurnData : TCQueueData
		{
			public FinishPlayerTurnData()
			{
			}
			
			public override void Execute()
			{
				SHTurnController.Instance.FinishPlayerTurn(true);
			}
		}
		
		/// <summary>
		/// Defers SetPlayerTurnInternal, so the player switch happens when the queued action
		/// executes rather than when SetPlayerTurn is called.
		/// </summary>
		private class SetPlayerTurnData : TCQueueData
		{
			private int playerId;
			
			public SetPlayerTurnData(int playerId)
			{
				this.playerId = playerId;
			}
			
			public override void Execute()
			{
				SHTurnController.Instance.SetPlayerTurnInternal(playerId);
			}
		}
		
		
		private int startTurn = 0;
		private int currentTurn = 0;
		/// <summary>
		/// SetCurrentPlayerNum uses this to choose the opening player.
		/// </summary>
		private UnitFaction startFaction = UnitFaction.Faction1;
		/// <summary>
		/// The default of int.MaxValue keeps GenestealerData.GetSpawn on the start blip count until
		/// a mission turn is set.
		/// </summary>
		private int missionTurn = int.MaxValue;
		
		protected SHTurnController(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			
		}

		public SHTurnController() : base()
		{
			
		}
		
		public UnitFaction StartFaction
		{
			get
			{
				return startFaction;
			}
			set
			{
				startFaction = value;
			}
		}
		
		public int StartTurn
		{
			get
			{
				return startTurn;
			}
			set
			{
				startTurn = value;
			}
		}
		
		public int MissionTurn
		{
			get
			{
				return missionTurn;
			}
			set
			{
				missionTurn = value;
			}
		}

		public int CurrentTurn
		{
			get
			{
				return currentTurn;
			}
			set
			{
				currentTurn = value;
			}
		}

		public void SelectUnit()
		{
			SelectUnitForTurn(false);
		}
		
		public void SelectUnitQueued(GameUnit unit)
		{
			queuedAction = new SelectUnitData(unit);
		}
		
		public SHUnit GetCurrentUnit()
		{
			return base.GetCurrentUnit() as SHUnit;
		}
				
		/// <summary>
		/// Falls back to player 0 when no player has the start faction.
		/// </summary>
		private void SetCurrentPlayerNum()
		{
			for (int index = 0; index < Players.Count; index++)
			{
				if (Players[index].Faction == startFaction)
				{
					currentPlayerNum = index;
					return;
				}
			}
			
			currentPlayerNum = 0;
		}
		
		protected override void InitValues()
		{
			SetCurrentPlayerNum();
			turnsCount = startTurn;
			currentUnitNum = 0;
		}
		
		/// <summary>
		/// When no other unit can be selected, a single-player Faction2 turn restores the previous
		/// unit index and finishes the player's turn. Otherwise currentUnitNum becomes -1, meaning
		/// no unit is selected.
		/// </summary>
		protected override void FinishUnitTurnHandler()
		{
			// Saved because SelectNextUnit rewrites currentUnitNum even when it finds nothing.
			int prevUnitNum = currentUnitNum;
			
			bool isSelected = SelectNextUnit(true);
			
			if (isSelected)
			{
				return;
			}
			
			//Returning to player
			Player player = GetCurrentPlayer();
			
			if (SHModel.Instance.CurrentGameType == GameType.Single && player != null && player.Faction == UnitFaction.Faction2)
			{
				currentUnitNum = prevUnitNum;
				SHModel.Instance.ResetSelectedUnits();
				FinishPlayerTurn(false);
			}
			else
			{
				currentUnitNum = -1;
			}
		}
		
		/// <summary>
		/// Only Faction1 players without living units are skipped. If the loop wraps back to the
		/// starting player it stops, and that player takes the turn again.
		/// </summary>
		protected override void SwitchToNextTurn()
		{			
			int startPlayerNum = currentPlayerNum;
			
			//Selecting next player
			AdvancePlayerNum();
			Player player = GetCurrentPlayer();
			
			while (player.Faction == UnitFaction.Faction1 && SHModel.Instance.GetAliveUnitsByPlayer(player).Count == 0)
			{
				AdvancePlayerNum();
				player = GetCurrentPlayer();
				
				//Sanity check. Should never happen but it's better to be safe
				if (currentPlayerNum == startPlayerNum)
				{
					break;
				}
			}
			
			SelectUnitForTurn(false);
			MemoryManager.TrySmartMemoryCleaning();
		}

		/// <summary>
		/// Wraps to 0 after the last player; with three players, index 2 advances to 0.
		/// </summary>
		private void AdvancePlayerNum()
		{
			if (currentPlayerNum < Players.Count - 1)
			{
				currentPlayerNum++;
			}
			else
			{
				currentPlayerNum = 0;
			}			
		}
		
		/// <summary>
		/// The outgoing player and unit are captured before the indices change, so
		/// HandleFinishPlayerTurn receives the ones whose turn ended.
		/// </summary>
		protected void SetPlayerTurnInternal(int playerId)
		{
			Player currentPlayer = GetCurrentPlayer();
			GameUnit currentUnit = GetCurrentUnit();
			
			currentPlayerNum = playerId;
			currentUnitNum = 0;
			SelectUnitForTurn(false);
			
			HandleFinishPlayerTurn(currentUnit, currentPlayer, false);
		}
		
		#region Commands

		/// <summary>
		/// Selection is reset now, but the turn only finishes when the queued FinishPlayerTurnData
		/// executes.
		/// </summary>
		public override void EndTurn()
		{
			SHModel.Instance.ResetSelectedUnits();
			queuedAction = new FinishPlayerTurnData();
		}

		public override bool UnitCanGo(GameUnit u)
		{
			SHUnit unit = u as SHUnit;
			Player player = unit.OwnerPlayer;
			// A unit may still act with no AP left if it has a free turn.
			return !unit.IsDead() && (player == GetCurrentPlayer()) && (unit.AP > 0 || unit.HasFreeTurn);
		}

		public SHUnit GetNextUnit(bool forward, bool squad)
		{
			Player player = GetCurrentPlayer();
			SHUnit currentUnit = GetCurrentUnit();
			SHUnit nextUnit = null;
			
			// The Faction1 side cycles through the player's units with wrap-around. The other side
			// walks its list without wrap-around and hands over to lurk navigation at either end.
			if (player.Faction == UnitFaction.Faction1)
			{
				ArrayList playerUnits = SHModel.Instance.GetGameUnitsByPlayer(player);
				
				if (playerUnits.Count == 0)
				{
					return null;
				}
			
				// -1, or the list count that SelectUnitForTurn leaves when no unit qualifies, means
				// no current unit.
				if (currentUnitNum == -1 || currentUnitNum >= playerUnits.Count)
				{
					return null;
				}
				
				int newUnitNum = currentUnitNum;

				// Wraps at both ends and stops after a full circle back to the current unit.
				// Example: with 4 units and current 3, forward tries 0, 1 and 2, and returns null
				// if all are skipped.
				while (true)
				{
					if (forward)
					{
						newUnitNum++;
						if (newUnitNum == playerUnits.Count)
						{
							newUnitNum = 0;
						}
					}
					else
					{
						newUnitNum--;
						if (newUnitNum == -1)
						{
							newUnitNum = playerUnits.Count - 1;
						}
					}
				
					//No need to select the same unit. Stop it.
					if (newUnitNum == currentUnitNum)
					{
						break;
					}
				
					nextUnit = playerUnits[newUnitNum] as SHUnit;
				
					// Skips dead or unconscious units, and free units whose squad is in delayed
					// deploy mode.
					if (nextUnit.IsDead() || nextUnit.Unconscious || (nextUnit.IsFree() && nextUnit.Squad != null && nextUnit.Squad.DelayedDeployMode))
					{
						continue;
					}
					
					// With squad set, units of the current unit's squad are skipped, so the search
					// moves on to another squad.
					if (squad && nextUnit.Squad.Id == currentUnit.Squad.Id)
					{
						continue;
					}
				
					return nextUnit;
				}

				return null;
			}
			else
			{
				//Genestealer side. Select nearest Lurk or next blip
				if (currentUnit != null && currentUnit.LurkPlace != null)
				{
					// A unit inside a lurk place steps through that place's units. Past either
					// end, ChangeLurkControl is asked to move to another lurk and null is
					// returned.
					nextUnit = currentUnit.LurkPlace.GetNextUnit(forward, currentUnit);

					if (nextUnit == null)
					{
						ChangeLurkControl.Instance.ChangeLurk(forward);
					}
					
					return nextUnit;
				}
				
				ArrayList playerUnits = SHModel.Instance.GetGameUnitsByPlayer(player);

				if (playerUnits.Count == 0)
				{
					return null;
				}
				
				if (currentUnitNum == -1 || currentUnitNum >= playerUnits.Count)
				{
					return null;
				}
				
				int newUnitNum = currentUnitNum;

				// There is no wrap-around here, so reaching either end of the list stops the
				// search. Example: with 4 units and current 3, forward gives 4 and ends at once.
				while (true)
				{
					if (forward)
					{
						newUnitNum++;
						if (newUnitNum == playerUnits.Count)
						{
							break;
						}
					}
					else
					{
						newUnitNum--;
						if (newUnitNum == -1)
						{
							break;
						}
					}
					
					//No need to select the same unit. Stop it.
					if (newUnitNum == currentUnitNum)
					{
						break;
					}
				
					nextUnit = playerUnits[newUnitNum] as SHUnit;
					
					//Aliens inside the World Space. Just Blips. We do not need to Lurk or attack them.
					if (nextUnit.SafeTile == null && nextUnit.LurkPlace == null)
					{
						continue;
					}
					
					if (nextUnit.IsDead() || nextUnit.Unconscious || (nextUnit.IsFree() && nextUnit.Squad != null && nextUnit.Squad.DelayedDeployMode))
					{
						continue;
					}
					
					if (nextUnit.Faction == UnitFaction.Faction2 && nextUnit.ClassID != UnitClassID.Blip && nextUnit.IsOutOfPlay())
					{
						continue;
					}
					
					// Units held in lurk places are reached through lurk navigation, not through
					// this list walk.
					if (nextUnit.LurkPlace != null)
					{
						continue;
					}
				
					return nextUnit;
				}
				
				// Running off the end of the list hands navigation over to the lurk places.
				ChangeLurkControl.Instance.ChangeLurk(forward);
				return null;
			}
		}

		public void SetPlayerTurn(int playerId)
		{
			SHModel.Instance.ResetSelectedUnits();
			queuedAction = new SetPlayerTurnData(playerId);
		}

		#endregion
		
		/// <summary>
		/// Scans from index 0 and selects the first unit that is living and conscious, not free in
		/// a delayed-deploy squad, and not an out-of-play Faction2 non-blip. If none qualifies,
		/// currentUnitNum is left at the list count. Every call in this file passes false, so AP is
		/// never checked here.
		/// </summary>
		private void SelectUnitForTurn(bool checkAP)
		{
			ArrayList playerUnits = SHModel.Instance.GetGameUnitsByPlayer(GetCurrentPlayer());
			
			currentUnitNum = 0;
			while (currentUnitNum < playerUnits.Count)
			{
				SHUnit unit = playerUnits[currentUnitNum] as SHUnit;
					
				if (unit.IsDead() || unit.Unconscious || ((checkAP && unit.AP <= 0) || (unit.IsFree() && unit.Squad != null && unit.Squad.DelayedDeployMode)))
				{
					currentUnitNum++;
					continue;
				}
				
				if (unit.Faction == UnitFaction.Faction2 && unit.ClassID != UnitClassID.Blip && unit.IsOutOfPlay())
				{
					currentUnitNum++;
					continue;
				}
				
				// SelectNextUnit reads this flag to tell which guard or overwatch units were
				// already selected this turn.
				unit.SelectedOnTurn = true;
				Combat.ActionResolver.RegisterResultEvent(new UnitSelectedEvent(unit, false, true));
				return;
			}
		}

		/// <summary>
		/// Rescans from index 0, skipping the current unit and units with nothing to do. Returns
		/// false when nothing qualifies, which leaves currentUnitNum at the list count.
		/// </summary>
		private bool SelectNextUnit(bool throwEvent)
		{
			SHUnit currentUnit = GetCurrentUnit();
			ArrayList playerUnits = SHModel.Instance.GetGameUnitsByPlayer(GetCurrentPlayer());
			
			currentUnitNum = 0;
			bool hasNonOverwatchUnitsWithAPLeft = CheckNonOverwatchUnitsWithAPLeft(playerUnits);

			while (currentUnitNum < playerUnits.Count)
			{
				SHUnit unit = playerUnits[currentUnitNum] as SHUnit;

				if (unit == currentUnit || unit.IsDead() || unit.Unconscious || unit.HasNothingToDo() || (unit.IsFree() && unit.Squad != null && unit.Squad.DelayedDeployMode))
				{
					currentUnitNum++;
					continue;
				}
				
				if (unit.Faction == UnitFaction.Faction2 && unit.ClassID != UnitClassID.Blip && unit.IsOutOfPlay())
				{
					currentUnitNum++;
					continue;
				}
				
				// While any unit still has AP outside guard and overwatch, units already selected
				// this turn that are in either mode are passed over, so units with ordinary
				// actions come first.
				if (hasNonOverwatchUnitsWithAPLeft)
				{
					if (unit.SelectedOnTurn && (unit.OverwatchMode || unit.GuardMode))
					{
						currentUnitNum++;
						continue;
					}
				}
				
				unit.SelectedOnTurn = true;
				
				if (throwEvent)
				{
					Combat.ActionResolver.RegisterResultEvent(new UnitSelectedEvent(unit, false, true));
				}
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Counts only living, conscious, non-free units with AP above zero that are neither
		/// guarding nor on overwatch.
		/// </summary>
		private bool CheckNonOverwatchUnitsWithAPLeft(ArrayList units)
		{
			foreach (SHUnit unit in units)
			{
				if (!unit.IsDead() && unit.Conscious && unit.AP > 0 && !unit.IsFree())
				{
					if (!unit.GuardMode && !unit.OverwatchMode)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Sets both the unit and player indices from the unit's owner. If the unit is not in its
		/// owner's list, nothing changes.
		/// </summary>
		private void SelectUnit(SHUnit unit)
		{
			ArrayList playerUnits = SHModel.Instance.GetGameUnitsByPlayer(unit.OwnerPlayer);
			
			for (int index = 0; index < playerUnits.Count; index++)
			{
				if (playerUnits[index] == unit)
				{
					currentUnitNum = index;
					currentPlayerNum = Players.IndexOf(unit.OwnerPlayer);
					unit.SelectedOnTurn = true;
					Combat.ActionResolver.RegisterResultEvent(new UnitSelectedEvent(unit, true, true));
					break;
				}
			}
		}
	}
}
