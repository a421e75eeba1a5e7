using System;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A tile reached by a path search: the AP spent to get there, the facing on arrival, the turn
	/// made before the step into it and the node it was reached from. A move fills in what
	/// happened at the node (turn and ladder use, overwatch, unjamming, free shots, pick-ups).
	/// </summary>
	[Serializable]
	public class GamePathNode
	{
		public GamePathNode(SHTileModel tile, int ap, UnitDirections direction, TurnType turn, GamePathNode previous)
		{
			Tile = tile;
			AP = ap;
			Direction = direction;
			Turn = turn;
			Previous = previous;
		}

		public SHTileModel Tile { get; private set; }

		public int AP { get; private set; }

		public UnitDirections Direction { get; private set; }

		public TurnType Turn { get; private set; }

		/// <summary>
		/// Null for the start of the search.
		/// </summary>
		public GamePathNode Previous { get; private set; }

		public bool UsedForTurn { get; set; }

		public bool UsedForLadder { get; set; }

		public bool MovementCancelled { get; set; }

		public bool OverwatchAfterMove { get; set; }

		public bool OverwatchAfterTurn { get; set; }

		public List<AttackEvent> OverwatchEventsAfterMove { get; set; }

		public List<AttackEvent> OverwatchEventsAfterTurn { get; set; }

		public bool UnjamAfterMove { get; set; }

		public bool UnjamAfterTurn { get; set; }

		public AttackEvent FreeShotAfterMove { get; set; }

		public AttackEvent FreeShotAfterTurn { get; set; }

		public SHUnit PickedObject { get; set; }
	}
}
