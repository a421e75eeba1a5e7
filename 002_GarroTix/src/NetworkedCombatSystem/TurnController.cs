/*
 * Runs the turn order of a combat. The current player is an index into the model's player list,
 * and the current unit is an index into that player's units from Combat.Model.GetUnitsByPlayer.
 * Start picks the first player and resets AP. When a unit runs out of AP or its turn is ended, a
 * FinishUnitTurnData action is queued instead of being run at once. ProcessQueues runs that
 * action: it moves to the next living unit or, when none is left, to the next player, whose AP is
 * then reset and whose turn events are raised.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
    [Serializable]
    public class TurnController : ISerializable
	{
		#region Events

		/// <summary>
		/// The events are static, so subscribers hear from any controller instance. OnTurnFinished
		/// receives the player whose turn ended and OnTurnStarted the new current player.
		/// </summary>
		public delegate void TurnEvent(Player player);
		public static event TurnEvent OnTurnStarted;
		public static event TurnEvent OnTurnFinished;

		#endregion

   		#region Serialization logic

		protected TurnController(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Deserialize(this, info, context);
		}

		public TurnController()
		{
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Serialize(this, info, context);
		}

		#endregion

		#region Getters/Setters

		/// <summary>
		/// Resolves the stored id against the model on every read, and stays null until the first
		/// player switch records an id.
		/// </summary>
		public Player PreviousPlayer
		{
			get
			{
				if (previousPlayerId == -1)
				{
					return null;
				}
				return GameModel.Instance.PlayerManagerInstance.GetPlayerById(previousPlayerId);
			}
		}

		public GameUnit PreviousUnit
		{
			get
			{
				if (previousUnitId == -1)
				{
					return null;
				}
				return GameModel.Instance.GetUnit(previousUnitId);
			}
		}

		public List<Player> Players
		{
			get { return GameModel.Instance.PlayerManagerInstance.Players; }
		}

		public List<GameUnit> Units
		{
			get { return GameModel.Instance.Units; }
		}

		public int TurnsCount
		{
			get { return turnsCount; }
		}

		#endregion

		#region Public Logic

		/// <summary>
		/// Throws when the model has no players or no units. InitValues must set currentPlayerNum
		/// before GetCurrentPlayer can return anyone. AP is reset with nextTurn false so units
		/// treat this as the game start.
		/// </summary>
		public void Start(Player firstPlayer)
		{
			if (Players.Count == 0)
			{
				throw new Exception("No players exist in model");
			}

			if (Units.Count == 0)
			{
				throw new Exception("No units exist in model");
			}

			this.firstPlayer = firstPlayer;

			InitValues();
			Player player = GetCurrentPlayer();
			ResetAllUnitsAPForPlayer(player, false);
			CallUnitTurnStarted();
		}

		/// <summary>
		/// Returns current player than can go
		/// </summary>
		/// <returns></returns>
		public Player GetCurrentPlayer()
		{
			if (currentPlayerNum >= 0)
			{
				return Players[currentPlayerNum];
			}

			return null;
		}

		/// <summary>
		/// TRUE if required player can go now, false otherwise
		/// 
		/// </summary>		
		/// <param name="player"></param>
		/// <returns></returns>
		public bool PlayerCanGo(Player player)
		{
			return GetCurrentPlayer() == player;
		}

		/// <summary>
		/// True while no previous id is recorded; afterwards it compares ids, so a player who was
		/// granted an extra turn gets false.
		/// </summary>
		public bool IsNewPlayerTurn()
		{
			if (previousPlayerId == -1)
			{
				return true;
			}

			return (previousPlayerId != GetCurrentPlayer().Id);
		}

		/// <summary>
		/// Returns current unit
		/// </summary>
		/// <returns></returns>
		public GameUnit GetCurrentUnit(Player pl)
		{
			// The index counts all of the player's units, dead or alive, in the order
			// GetUnitsByPlayer returns them; an index past the end gives null.
			if (currentUnitNum >= 0)
			{
				System.Collections.ArrayList units = Combat.Model.GetUnitsByPlayer(pl);

				if (currentUnitNum > units.Count - 1)
				{
					return null;
				}

				return units[currentUnitNum] as GameUnit;
			}

			return null;
		}

		public GameUnit GetCurrentUnit()
		{
			return GetCurrentUnit(GetCurrentPlayer());
		}

		/// <summary>
		/// Invokes when unit could not move more
		/// </summary>
		/// <param name="unit"></param>
		public void UnitRemoveAPQueued(GameUnit unit)
		{
			// Queues only once AP is used up, so partial spending keeps the same unit active. Only
			// one action is held, and a later one replaces it.
			if (unit.AP <= 0)
			{
				queuedAction = new FinishUnitTurnData();
			}
		}

		public void FinishUnitTurnQueued()
		{
			queuedAction = new FinishUnitTurnData();
		}

		public bool HasNextTurnQueued()
		{
			return queuedAction != null;
		}

		/// <summary>
		/// Proceeds with queued actions
		/// </summary>
		public void ProcessQueues()
		{
			// The action is cleared after it runs; queuedAction is not serialized, so a pending
			// action does not survive serialization.
			if (queuedAction != null)
			{
				queuedAction.Execute();
				queuedAction = null;
			}
		}

		public void CheckGameOverByPlayersDeadState()
		{
			CheckGameOverByPlayersDeadState(false, false);
		}

		public void CheckGameOverByPlayersDeadState(bool ignoreFaction1NoUnits, bool ignoreFaction2NoUnits)
		{
			// Counts living units that have a controller in each faction. Example: Faction1 has
			// only dead units, Faction2 has two living controlled units and no flag is set, so
			// state becomes Finished, Faction1 players lose and every other player wins. Both
			// counts at zero gives Draw, and a set flag keeps that faction's zero count from
			// ending the game.
			int faction1Count = 0;
			int faction2Count = 0;

			foreach (GameUnit unit in Units)
			{
				if (unit.IsDead())
				{
					continue;
				}

				// Units without a controller never count as a living side, so a faction left with only
				// such units loses.
				if (unit.Controller == UnitControllerType.None)
				{
					continue;
				}

				if (unit.Faction == UnitFaction.Faction1)
				{
					faction1Count++;
				}

				if (unit.Faction == UnitFaction.Faction2)
				{
					faction2Count++;
				}
			}

			if (faction1Count == 0 && !ignoreFaction1NoUnits && faction2Count == 0 && !ignoreFaction2NoUnits)
			{
				GameModel.Instance.State = CombatState.Draw;
			}
			else if (faction1Count == 0 && !ignoreFaction1NoUnits)
			{
				GameModel.Instance.State = CombatState.Finished;

				// mark players as lost/won
				foreach (Player player in Players)
				{
					if (player.Faction == UnitFaction.Faction1)
					{
						Combat.PlayerManager.SetPlayerLost(player);
					}
					else
					{
						Combat.PlayerManager.SetPlayerWon(player);
					}
				}
			}
			else if (faction2Count == 0 && !ignoreFaction2NoUnits)
			{
				GameModel.Instance.State = CombatState.Finished;

				// mark players as lost/won
				foreach (Player player in Players)
				{
					if (player.Faction == UnitFaction.Faction2)
					{
						Combat.PlayerManager.SetPlayerLost(player);
					}
					else
					{
						Combat.PlayerManager.SetPlayerWon(player);
					}
				}
			}
		}

		/// <summary>
		/// Required by view system to determine if unit can go now
		/// </summary>
		/// <param name="unit"></param>
		/// <returns></returns>
		public virtual bool UnitCanGo(GameUnit unit)
		{
			Player player = unit.OwnerPlayer;

			// All four must hold: alive, owned by the current player, sitting at the current unit
			// index, and with AP left.
			return !unit.IsDead() && player == GetCurrentPlayer() && GetCurrentUnit(player) == unit && unit.AP > 0;
		}

		/// <summary>
		/// Forces AP to zero and goes through the same queued path as spending the last point, so
		/// nothing advances until ProcessQueues runs.
		/// </summary>
		public virtual void EndTurn()
		{
			GameUnit unit = Combat.TurnController.GetCurrentUnit();
			unit.SetAP(0);
			UnitRemoveAPQueued(unit);
		}

		#endregion
        
		#region Queue data

		protected abstract class TCQueueData
		{
			public abstract void Execute();
		}

		protected class FinishUnitTurnData : TCQueueData
		{
			public override void Execute()
			{
				Combat.TurnController.FinishUnitTurnHandler();
			}
		}

		#endregion

		#region Private Logic

		protected virtual void InitValues()
		{
			currentPlayerNum = PickFirstTurnNumber();
			turnsCount = 0;
		}

		protected virtual void FinishPlayerTurn(bool forced)
		{
			// The old player and unit are captured before SwitchToNextTurn, because after it
			// GetCurrentPlayer and GetCurrentUnit refer to the next player.
			Player oldPlayer = GetCurrentPlayer();
			GameUnit oldUnit = GetCurrentUnit();
			if (OnTurnFinished != null)
			{
				OnTurnFinished(oldPlayer);
			}

			SwitchToNextTurn();
			HandleFinishPlayerTurn(oldUnit, oldPlayer, forced);
		}

		protected virtual void SwitchToNextTurn()
		{
			Player nextPlayer = GetCurrentPlayer();
			// An extra turn is used up instead of advancing, so the same player goes again.
			// Otherwise the index wraps: with three players, index 2 goes to 0. The unit index
			// restarts at 0 in both cases.
			if (nextPlayer.ExtraTurns > 0)
			{
				nextPlayer.ExtraTurns -= 1;
			}
			else
			{
				currentPlayerNum = currentPlayerNum < Players.Count - 1 ? currentPlayerNum + 1 : 0;
			}
			currentUnitNum = 0;
		}

		protected virtual void FinishUnitTurnHandler()
		{
			// False from SwitchToNextUnit means the player has no living unit left, which ends the
			// player's turn.
			if (!SwitchToNextUnit())
			{
				FinishPlayerTurn(false);
			}
		}

		protected void HandleFinishPlayerTurn(GameUnit oldUnit, Player oldPlayer, bool forced)
		{
			// Resets AP for the new player's living units with nextTurn true and records the
			// previous ids (-1 when there was no current unit). It then notifies the model, the
			// static event, the new current unit and the action resolver, in that order.
			turnsCount++;
			Player pl = GetCurrentPlayer();
			ResetAllUnitsAPForPlayer(pl, true);
			previousPlayerId = oldPlayer.Id;
			if (oldUnit != null)
			{
				previousUnitId = oldUnit.Id;
			}
			else
			{
				previousUnitId = -1;
			}

			GameModel.Instance.OnNextPlayerTurn(oldPlayer, pl, forced);
			if (OnTurnStarted != null)
			{
				OnTurnStarted(pl);
			}

			CallUnitTurnStarted();
			Combat.ActionResolver.RegisterResultEvent(new NextTurnEvent(oldPlayer, pl, forced));
		}

		void ResetAllUnitsAPForPlayer(Player pl, bool nextTurn)
		{
			System.Collections.ArrayList units = Combat.Model.GetUnitsByPlayer(pl);
			for (int i = 0; i < units.Count; i++)
			{
				GameUnit unit = units[i] as GameUnit;

				if (!unit.IsDead())
				{
					unit.ResetAP(nextTurn);
				}
			}
		}

		/// <summary>
		/// Switches to next unit or to next turn, if there is no next unit
		/// </summary>
		/// <returns>FALSE if there is no next unit, TRUE otherwise</returns>
		protected virtual bool SwitchToNextUnit()
		{
			// Skips dead units. Example: for units [A alive, B dead, C alive] at index 0, it moves
			// to index 2 and returns true. From index 2 it runs off the end and returns false.
			System.Collections.ArrayList units = Combat.Model.GetUnitsByPlayer(GetCurrentPlayer());
			currentUnitNum++;

			while (currentUnitNum < units.Count)
			{
				GameUnit unit = units[currentUnitNum] as GameUnit;

				if (!unit.IsDead())
				{
					return true;
				}

				currentUnitNum++;
			}

			return false;
		}

		void CallUnitTurnStarted()
		{
			GameUnit currentUnit = GetCurrentUnit();
			if (currentUnit != null && !currentUnit.IsDead())
			{
				currentUnit.OnTurnStarted();
			}
		}

		/// <summary>
		/// Chose proper first turn number
		/// </summary>
		/// <returns></returns>
		private int PickFirstTurnNumber()
		{
			// With no requested first player, the first list entry starts. On a match firstPlayer
			// is cleared, so later calls return 0 unless Start assigns it again. An unknown id
			// logs an error and also gives 0.
			if (firstPlayer == null)
			{
				return 0;
			}

			for (int i = 0; i < Players.Count; i++)
			{
				if (Players[i].Id == firstPlayer.Id)
				{
					firstPlayer = null; // we set first turn only once !
					return i;
				}
			}

			UnityEngine.Debug.LogError("Got a requirement for the first player with id " + firstPlayer.Id + " but player with such id is not found in the players list !");
			return 0;
		}

		#endregion

		#region Fields

		protected int currentUnitNum = 0;

		/// <summary>
		/// Starts with 0, not with 1
		/// </summary>
		protected int turnsCount = 0;

		protected Player firstPlayer;

		protected int currentPlayerNum = -1;

		protected int previousPlayerId = -1;

		protected int previousUnitId = -1;

		[NonSerialized]
		protected TCQueueData queuedAction = null;

		#endregion
	}
}
