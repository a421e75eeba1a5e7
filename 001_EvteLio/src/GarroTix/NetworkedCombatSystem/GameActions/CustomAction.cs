/*
 * Serializable action that lets a unit trigger whatever the action zone on its current tile does.
 * Execute finds the ActionZoneEntity on the unit's tile. It registers an illegal-action event if
 * there is no zone or if the unit's AP is below the zone's requirement. Otherwise it deducts
 * exactly that AP, runs the zone's action and reports success.
 */
using System;
using System.Runtime.Serialization;
using EvteLio.MissionControlSystem;
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
	/// <summary>
	/// This action represents automatic custom action.
	/// Requires an AZ inside the tile with which the unit is interacting.
	/// </summary>
	[Serializable]
	public class CustomAction : BaseAction
	{
		protected int unitId = -1;

		protected CustomAction(SerializationInfo info, StreamingContext context) : base(info, context) {}

		public CustomAction(SHUnit unit) : base(unit.OwnerId)
		{
			unitId = unit.Id;
		}

		#region IAction implementation

		/// <summary>
		/// Looks the stored id up in the shared model on every read, so it returns the unit's
		/// current state rather than a copy taken at construction.
		/// </summary>
		public SHUnit SHUnit { get { return SHModel.Instance.GetUnit(unitId); }}
		public override void Execute()
		{
			SHUnit unit = SHUnit;

			var action = unit.SafeTile.GetZone<ActionZoneEntity>();
			if (action == null)
			{
				Debug.LogError("Unit is not in action zone: " + unit.Dump());
				Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
				return;
			}

			if (unit.AP < action.APRequired)
			{
				Debug.LogError("Not enough AP: " + unit.Dump() + "; Needed: " + action.APRequired + "; Unit has: " + unit.AP);
				Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
				return;
			}

			unit.RemoveAP(action.APRequired);

			action.ExecuteAction();

			Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
		}

		public override bool IsUndoable()
		{
			return true;
		}

		#endregion
	}
}
