/*
 * A Librarian psychic power that spends PsiCost psi to bring the command points back up to the
 * model's maximum. The result is an event carrying the new total.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Librarian power: the command points are restored to their maximum.
    /// </summary>
    [Serializable]
    public class PrescienceAction : BaseAction
    {
        public static readonly int PsiCost = 1;

        protected int unitId = -1;

        protected PrescienceAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PrescienceAction(SHUnit unit)
            : base(unit.OwnerId)
        {
            unitId = unit.Id;
        }

        public override GameUnit Unit
        {
            get { return GameModel.Instance.GetUnit(unitId); }
        }

        public override void Execute()
        {
            SHUnit unit = Unit as SHUnit;
            // The power needs a Librarian with at least PsiCost psi and no psychic power used yet.
            // Otherwise the result is an ActionIllegalEvent and nothing in the model changes.
            if (unit.ClassID != UnitClassID.Librarian || unit.PsiPoints < PsiCost || unit.PsiPowerUsed)
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            unit.PsiPoints -= PsiCost;
            unit.PsiPowerUsed = true;
            // AddCP is given the gap to the maximum, so with a maximum of 6 and CP at 2 it adds 4.
            // The event then reads CP after the addition.
            SHModel.Instance.AddCP(SHModel.Instance.GetMaxCP() - SHModel.Instance.CP);
            Combat.ActionResolver.RegisterResultEvent(new CommandPointsGeneratedEvent(SHModel.Instance.CP));
        }
    }
}
