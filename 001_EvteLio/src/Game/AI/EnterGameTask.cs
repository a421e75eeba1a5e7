using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.AI
{
    /// <summary>
    /// A unit in a lurk place enters the board at the place's entry point.
    /// </summary>
    public class EnterGameTask : UnitTask
    {
        public EnterGameTask(SHPlan plan, SHUnit unit) : base(plan, unit, unit.AIData.Group)
        {
        }

        public override double GeneralScore { get { return 3.0f; } }

        public override bool Process()
        {
            if (!unit.LurkPlace.EntryPoint.IsEmpty())
            {
                return false;
            }

            actions.Add(new PlaceUnitAction(unit));
            return true;
        }
    }
}
