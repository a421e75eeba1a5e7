/*
 * Serializable action in which one unit attacks an object unit, which must have servo skull logic.
 * Both units are stored as ids and looked up again in the shared model when Execute runs. Execute
 * rejects blips, and objects without servo skull logic, by registering an illegal-action event.
 * Otherwise it spends AP, registers the skull's attack result with the resolver, and removes the
 * object from its tile once its field reaches zero.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
	/// <summary>
	/// This action represents attacking of an object from one unit to another.
	/// </summary>
	[Serializable]
	public class AttackObjectAction : BaseAction
	{
		private int unitId = -1;
		private int objectUnitId = -1;

		protected AttackObjectAction(SerializationInfo info, StreamingContext context) : base(info, context) {}

		public AttackObjectAction(SHUnit unit, SHUnit objectUnit) : base(unit.OwnerId)
		{
			unitId = unit.Id;
			objectUnitId = objectUnit.Id;
		}

		#region IAction implementation

		public override void Execute()
		{
			SHUnit unit = SHModel.Instance.GetUnit(unitId);
			SHUnit objUnit = SHModel.Instance.GetUnit(objectUnitId);

			if (unit.ClassID == UnitClassID.Blip)
			{ // No, he can't
				Debug.LogError("Blip cannot attack object");
				Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
				return;
			}

			if (objUnit.ServoSkullLogic == null)
			{ // Object attacks are only supported for servo skulls.
				Debug.LogError("Only active servo skull can be attacked for now !");
				Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
				return;
			}

			// uses AP to attack
			unit.RemoveAP(GetAP(unit));

			var solution = objUnit.ServoSkullLogic.Attack(unit);
			Combat.ActionResolver.RegisterResultEvent(solution);

			if (objUnit.ServoSkullLogic.Field == 0)
			{
				objUnit.SafeTile.RemoveObjectUnit(objUnit);
			}
		}

		/// <summary>
		/// The cost depends only on faction: Faction1 pays 4 AP and any other faction pays 6.
		/// </summary>
		public static int GetAP(SHUnit unit)
		{
			return unit.Faction == UnitFaction.Faction1 ? 4 : 6;
		}

		public override bool IsUndoable()
		{
			return true;
		}

		#endregion
	}
}
