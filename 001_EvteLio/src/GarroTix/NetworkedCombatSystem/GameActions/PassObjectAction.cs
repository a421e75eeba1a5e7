/*
 * Moves a kit item from one marine's container to another's for one AP. If the recipient already
 * carries an object, an illegal-action event is registered and nothing moves. The acting unit is
 * stored as an id and resolved through GameModel.Instance, while the recipient and item are kept
 * as direct references.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    // a marine passes object to another marine
    [Serializable]
    public class PassObjectAction : BaseAction
    {
        private int unitId = -1;

        protected PassObjectAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PassObjectAction(SHUnit unit, SHUnit recepient, SHKit item)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
            Recepient = recepient;
            Item = item;
        }

        public SHUnit Recepient { get; private set; }
        public SHKit Item { get; private set; }

        public override GameUnit Unit
        {
            get
            {
                return GameModel.Instance.GetUnit(unitId);
            }
        }

        public override void Execute()
        {
            if (Recepient.HasObject())
            {
                Debug.LogError("Recipient already has an object ! Cannot have multiple objects.");
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }
            
			// Removal comes before adding. The achievement message is sent after the move and the
			// AP deduction, with the acting unit cast to SHUnit.
			Unit.Container.Remove(Item);
			Recepient.Container.Add(Item);
            Unit.RemoveAP(1);
			
			Game.Model.Achievements.AchievementsHelper.SendPassObjectMessage(Item, Unit as SHUnit, Recepient);
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }

        public override bool IsUndoable()
        {
            return true;
        }
    }
}
