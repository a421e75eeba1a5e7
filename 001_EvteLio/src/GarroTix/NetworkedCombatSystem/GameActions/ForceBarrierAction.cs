/*
 * Serializable psi-power action in which a librarian places a force barrier on a chosen tile. Unit
 * and tile are stored as ids. Execute checks the unit's class, its psi points and whether a psi
 * power was already used this turn, and registers an illegal-action event at the first failed
 * check. On success it charges the cost, marks the power used and creates the barrier. It
 * registers the barrier with both the model and the tile, gives it a random direction, logs a
 * localized message and reports a ForceBarrierEvent.
 */
using Game.Model;
using System;
using System.Runtime.Serialization;
using UnityEngine;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
	/// <summary>
	/// This action places Force Barrier to the specified tile.
	/// </summary>
	[Serializable]
	public class ForceBarrierAction : BaseAction
	{
		private int unitId = -1;
		private int tileId = -1;

		protected ForceBarrierAction(SerializationInfo info, StreamingContext context) : base(info, context) {}

		public ForceBarrierAction(SHUnit unit, SHTileModel tile) : base(unit.OwnerId)
		{
			unitId = unit.Id;
			tileId = tile.Id;
		}

		public static readonly int PsiCost = 2;
		public static readonly int PlaceRange = 12;

		#region IAction implementation

		public override void Execute()
		{
			SHUnit unit = SHModel.Instance.GetUnit(unitId);

			// only librarians can use psi powers
			if (unit.ClassID != UnitClassID.Librarian)
			{
				Debug.LogError("Only librarian can use psi-powers !");
				Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
				return;
			}

			// no enough points
			if (unit.PsiPoints < PsiCost)
			{
				Debug.LogError("Not enough psi points !");
				Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
				return;
			}

			// With 4 psi points and a cost of 2, a second cast in the same turn still fails here,
			// because this flag blocks it even when enough points remain.
			if (unit.PsiPowerUsed)
			{
				Debug.LogError("Psi power was already used in this turn !");
				Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
				return;
			}

			// spend points
			unit.PsiPoints -= PsiCost;
			unit.PsiPowerUsed = true;

			SHTileModel tile = SHModel.Instance.GetTile(tileId);

			ForceBarrier fb = new ForceBarrier();
			SHModel.Instance.AddLevelObject(fb);
			tile.AddLevelObject(fb);
			fb.Direction = GameUnit.RandomDirection;

			// add to the log
			SHModel.Instance.GameLogMessage("[ffffff]" + Localizer.GetText("GAME_TEXT_FORCEBARRIER") + "[-]\n  " + Localizer.GetText("GAME_TEXT_FORCEBARRIER_DESC"));

			Combat.ActionResolver.RegisterResultEvent(new ForceBarrierEvent(unit, fb));
		}

		public override bool IsUndoable()
		{
			return true;
		}

		#endregion
	}
}
