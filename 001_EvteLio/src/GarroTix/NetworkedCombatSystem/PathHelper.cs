using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Finds the tiles a unit can reach with its AP, at the lowest AP cost, on the game tiles of
	/// the board (ladder links included).
	/// A step ahead or diagonally ahead costs 1 AP. A step back (or diagonally back) costs 2 AP
	/// for a marine and is not made by a Genestealer, which turns instead. A step to the side is
	/// made only by a Genestealer, for 1 AP. Turns cost what SHUnit.RemoveAPForTurn charges: for a
	/// marine 1 AP a quarter turn and 2 AP a half turn; for a Genestealer a quarter turn before a
	/// step is free and a half turn costs 1 AP. A blip or a search without a unit has no facing:
	/// every step costs 1 AP.
	/// With a unit, tiles holding units, blocking objects, closed doors or (from outside) fire are
	/// not entered; a blip also stays out of the given line-of-sight tiles. Without a unit only
	/// walls count.
	/// </summary>
	public class PathHelper
	{
		private static PathHelper instance;

		public static PathHelper Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PathHelper();
				}
				return instance;
			}
		}

		/// <summary>
		/// nodes holds one node per reached tile id, the start tile (AP 0) included.
		/// freeTurn is the Genestealer's free turn, used up by the first turn.
		/// </summary>
		public void SearchForTiles(SHTileModel start, SHUnit unit, int ap, UnitDirections dir, bool freeTurn,
			Dictionary<int, SHTileModel> losTiles, out Dictionary<int, GamePathNode> nodes)
		{
			nodes = new Dictionary<int, GamePathNode>();
			bool facing = unit != null && unit.ClassID != UnitClassID.Blip && dir != UnitDirections.None;
			bool marine = unit != null && unit.Faction == UnitFaction.Faction1;
			bool blip = unit != null && unit.ClassID == UnitClassID.Blip;
			TileAccessFlags access = unit == null
				? TileAccessFlags.None
				: TileAccessFlags.TestUnits | TileAccessFlags.TestObjects | TileAccessFlags.TestDoors | TileAccessFlags.TestFlame;

			// Search states are a tile with a facing (and whether the free turn is still there).
			Dictionary<string, GamePathNode> best = new Dictionary<string, GamePathNode>();
			Dictionary<GamePathNode, bool> hasFreeTurn = new Dictionary<GamePathNode, bool>();
			List<GamePathNode> open = new List<GamePathNode>();

			GamePathNode first = new GamePathNode(start, 0, facing ? dir : UnitDirections.None, TurnType.None, null);
			best[StateKey(first, freeTurn)] = first;
			hasFreeTurn[first] = freeTurn;
			open.Add(first);

			while (open.Count > 0)
			{
				GamePathNode current = open[0];
				foreach (GamePathNode n in open)
				{
					if (n.AP < current.AP)
					{
						current = n;
					}
				}
				open.Remove(current);

				GamePathNode reached;
				if (!nodes.TryGetValue(current.Tile.Id, out reached) || current.AP < reached.AP)
				{
					nodes[current.Tile.Id] = current;
				}

				foreach (SHTileModel next in GetSteps(current.Tile))
				{
					if (!next.IsGame || !current.Tile.IsAccessible(next, access))
					{
						continue;
					}
					if (blip && losTiles != null && losTiles.ContainsKey(next.Id))
					{
						continue;
					}

					if (!facing)
					{
						TryAdd(open, best, hasFreeTurn, new GamePathNode(next, current.AP + 1, UnitDirections.None, TurnType.None, current), false, ap);
						continue;
					}

					foreach (UnitDirections newDir in new UnitDirections[] { UnitDirections.West, UnitDirections.South, UnitDirections.East, UnitDirections.North })
					{
						TurnType turn = GetTurn(current.Direction, newDir);
						bool free = hasFreeTurn[current];
						int cost = GetTurnCost(turn, marine, ref free);
						if (cost < 0)
						{
							continue;
						}

						int stepCost = GetStepCost(current.Tile, next, newDir, marine);
						if (stepCost < 0)
						{
							continue;
						}

						TryAdd(open, best, hasFreeTurn, new GamePathNode(next, current.AP + cost + stepCost, newDir, turn, current), free, ap);
					}
				}
			}
		}

		private static List<SHTileModel> GetSteps(SHTileModel tile)
		{
			List<SHTileModel> steps = new List<SHTileModel>();
			foreach (SHTileModel neighbour in tile.GetNeighbours())
			{
				steps.Add(neighbour);
			}
			if (tile.UpTile != null)
			{
				steps.Add(tile.UpTile);
			}
			if (tile.DownTile != null)
			{
				steps.Add(tile.DownTile);
			}
			return steps;
		}

		private static void TryAdd(List<GamePathNode> open, Dictionary<string, GamePathNode> best,
			Dictionary<GamePathNode, bool> hasFreeTurn, GamePathNode node, bool freeTurn, int ap)
		{
			if (node.AP > ap)
			{
				return;
			}

			string key = StateKey(node, freeTurn);
			GamePathNode known;
			if (best.TryGetValue(key, out known) && known.AP <= node.AP)
			{
				return;
			}

			if (known != null)
			{
				open.Remove(known);
			}
			best[key] = node;
			hasFreeTurn[node] = freeTurn;
			open.Add(node);
		}

		private static string StateKey(GamePathNode node, bool freeTurn)
		{
			return node.Tile.Id + ":" + node.Direction + ":" + freeTurn;
		}

		private static TurnType GetTurn(UnitDirections from, UnitDirections to)
		{
			if (from == to)
			{
				return TurnType.None;
			}
			if (to == TileModel.TurnLeft(from))
			{
				return TurnType.Left;
			}
			if (to == TileModel.TurnRight(from))
			{
				return TurnType.Right;
			}
			return TurnType.Turn180;
		}

		/// <summary>
		/// AP of a turn made before a step; uses up the free turn where it pays for it.
		/// </summary>
		private static int GetTurnCost(TurnType turn, bool marine, ref bool freeTurn)
		{
			if (turn == TurnType.None)
			{
				return 0;
			}
			if (marine)
			{
				return turn == TurnType.Turn180 ? 2 : 1;
			}
			if (turn == TurnType.Turn180)
			{
				freeTurn = false;
				return 1;
			}
			freeTurn = false;
			return 0;
		}

		/// <summary>
		/// AP of a step with the given facing, -1 when the unit does not make such a step.
		/// </summary>
		private static int GetStepCost(SHTileModel from, SHTileModel to, UnitDirections dir, bool marine)
		{
			bool left;
			bool right;
			bool diagonal;
			bool back;
			from.CheckRelation(to, dir, out left, out right, out diagonal, out back);

			if (back)
			{
				return marine ? 2 : -1;
			}
			if ((left || right) && !diagonal)
			{
				return marine ? -1 : 1;
			}
			return 1;
		}
	}
}
