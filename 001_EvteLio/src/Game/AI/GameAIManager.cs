using GarroTix.NetworkedCombatSystem.Model;

namespace Game.AI
{
    /// <summary>
    /// Sets up the AI for a mission where the aliens are played by the computer.
    /// </summary>
    public class GameAIManager
    {
        private static readonly GameAIManager instance = new GameAIManager();

        public static GameAIManager Instance
        {
            get { return instance; }
        }

        public void Init()
        {
            if (SHModel.Instance.AIData == null)
            {
                SHModel.Instance.AIData = new AIGlobalData();
            }
            AIDecisionHandler.Instance = new AIDecisionHandler(new SHPlan());
        }

        /// <summary>
        /// Called as the alien turn starts: the plan starts its turn again. A mission without an AI
        /// player has no AIData, whatever plan an earlier mission left behind.
        /// </summary>
        public void AITurnPrepare()
        {
            if (AIDecisionHandler.Instance != null && SHModel.Instance.AIData != null)
            {
                AIDecisionHandler.Instance.Plan.ResetTurn();
            }
        }
    }
}
