using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A move was made. MoveNodes holds the path nodes walked, the start tile first; each node
	/// carries what happened on it (turns, overwatch fire, free shots, picked objects). Complete is
	/// false when the unit stopped before the target tile.
	/// </summary>
	[Serializable]
	public class MoveOKEvent : ActionOKEvent, IResultEvent, ISerializable
	{
		private int unitId = -1;
		[NonSerialized]
		private ArrayList moveNodes;
		private bool complete;
		private bool diedInFlame;
		private AttackEvent diedInFlameEvent;

		protected MoveOKEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public MoveOKEvent(SHUnit unit, ArrayList moveNodes, bool complete, bool diedInFlame, AttackEvent diedInFlameEvent)
		{
			unitId = unit.Id;
			this.moveNodes = moveNodes;
			this.complete = complete;
			this.diedInFlame = diedInFlame;
			this.diedInFlameEvent = diedInFlameEvent;
		}

		public SHUnit Unit
		{
			get { return SHModel.Instance.GetUnit(unitId); }
		}

		public ArrayList MoveNodes
		{
			get { return moveNodes; }
		}

		public GamePathNode LastNode
		{
			get { return moveNodes[moveNodes.Count - 1] as GamePathNode; }
		}

		public bool Complete
		{
			get { return complete; }
		}

		public bool DiedInFlame
		{
			get { return diedInFlame; }
		}

		public AttackEvent DiedInFlameEvent
		{
			get { return diedInFlameEvent; }
		}

		/// <summary>
		/// True when overwatch fire on the way killed the unit (or a weapon exploded on it).
		/// </summary>
		public bool HasOverwatchDeath()
		{
			foreach (GamePathNode node in moveNodes)
			{
				if (IsDeath(node.OverwatchEventsAfterMove) || IsDeath(node.OverwatchEventsAfterTurn))
				{
					return true;
				}
			}
			return false;
		}

		public bool HasAttackFreeShotEvents()
		{
			foreach (GamePathNode node in moveNodes)
			{
				if (node.FreeShotAfterMove != null || node.FreeShotAfterTurn != null)
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsDeath(List<AttackEvent> events)
		{
			if (events == null)
			{
				return false;
			}
			foreach (AttackEvent attackEvent in events)
			{
				if (attackEvent.Exploded || attackEvent.MainTarget != null && attackEvent.MainTarget.IsUnit() && attackEvent.MainTarget.Killed)
				{
					return true;
				}
			}
			return false;
		}
	}
}
