using System.Collections.Generic;

namespace Game.AI
{
    /// <summary>
    /// A planner: each pass prepares its data, creates the candidate tasks and picks the one with
    /// the best score among those that can be processed.
    /// </summary>
    public abstract class BasePlan
    {
        public abstract void ResetTurn();

        protected abstract void Prepare();

        protected abstract List<UnitTask> CreateTasks();

        /// <summary>
        /// True when the plan has nothing left to do this turn.
        /// </summary>
        protected abstract bool CheckFinal();

        /// <summary>
        /// One planning pass: the best task, or null when no task can be done.
        /// </summary>
        public UnitTask NextTask()
        {
            Prepare();

            UnitTask best = null;
            foreach (UnitTask task in CreateTasks())
            {
                if (!task.Process())
                {
                    continue;
                }
                if (best == null || task.Score > best.Score)
                {
                    best = task;
                }
            }
            return best;
        }

        public bool IsFinal
        {
            get { return CheckFinal(); }
        }
    }
}
