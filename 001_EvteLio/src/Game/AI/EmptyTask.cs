namespace Game.AI
{
    /// <summary>
    /// A task with no action: the plan only moves on to its next phase.
    /// </summary>
    public class EmptyTask : UnitTask
    {
        public EmptyTask(SHPlan plan) : base(plan, null, null)
        {
        }

        public override double GeneralScore { get { return 0; } }

        public override bool Process()
        {
            return true;
        }
    }
}
