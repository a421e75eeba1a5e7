using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;

namespace Game.AI
{
    /// <summary>
    /// Runs the AI player's plan: each step performs the actions of the plan's best task, and ends
    /// the turn when the plan has nothing left to do.
    /// </summary>
    public class AIDecisionHandler
    {
        public AIDecisionHandler(BasePlan plan)
        {
            Plan = plan;
        }

        public static AIDecisionHandler Instance { get; set; }

        public BasePlan Plan { get; private set; }

        public void Step()
        {
            UnitTask task = Plan.NextTask();
            if (task == null)
            {
                if (Plan.IsFinal)
                {
                    Combat.ActionResolver.PerformAction(new NextTurnAction());
                }
                return;
            }

            foreach (BaseAction action in task.Actions)
            {
                Combat.ActionResolver.PerformAction(action);
            }
        }
    }
}
