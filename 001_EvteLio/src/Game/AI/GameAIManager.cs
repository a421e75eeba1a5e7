using GarroTix.NetworkedCombatSystem;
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
        /// Called as the alien turn starts: the plan starts its turn again when the computer plays
        /// the aliens (a plan left from an earlier mission is not this mission's).
        /// </summary>
        public void AITurnPrepare()
        {
            if (AIDecisionHandler.Instance != null && Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2).Controller == UnitControllerType.AI)
            {
                AIDecisionHandler.Instance.Plan.ResetTurn();
            }
        }
    }
}
