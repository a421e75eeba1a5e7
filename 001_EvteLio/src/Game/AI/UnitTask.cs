using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.AI
{
    /// <summary>
    /// A candidate step of the plan for one unit. Process checks that it can be done, fills the
    /// actions that do it and sets scoreModifier; the score is GeneralScore plus that modifier.
    /// </summary>
    public abstract class UnitTask
    {
        protected BasePlan plan;
        protected SHUnit unit;
        protected AIGroup group;
        protected double scoreModifier;
        protected List<BaseAction> actions = new List<BaseAction>();

        protected UnitTask(BasePlan plan, SHUnit unit, AIGroup group)
        {
            this.plan = plan;
            this.unit = unit;
            this.group = group;
        }

        public abstract double GeneralScore { get; }

        public abstract bool Process();

        public double Score
        {
            get { return GeneralScore + scoreModifier; }
        }

        public List<BaseAction> Actions
        {
            get { return actions; }
        }
    }
}
