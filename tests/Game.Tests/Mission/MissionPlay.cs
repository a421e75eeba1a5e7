using Game.AI;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Tests.Mission
{
    /// <summary>
    /// Plays missions through the model: the marines' deploy, and the AI's turn stepped as the game view's driver does while it waits
    /// for the AI.
    /// </summary>
    public static class MissionPlay
    {
        public static SHModel Start(string level, GameType gameType = GameType.Single, GameDifficulty difficulty = GameDifficulty.Normal)
        {
            return GameSetup.StartMission(level, gameType, difficulty);
        }

        public static void Perform(IAction action)
        {
            Combat.ActionResolver.PerformAction(action);
        }

        /// <summary>
        /// Puts the marines on the given tiles in order and confirms the deploy.
        /// </summary>
        public static void Deploy(SHModel model, params int[] tiles)
        {
            int i = 0;
            foreach (SHUnit unit in model.GetUnitsByPlayer(Combat.PlayerManager.Players[0]))
            {
                if (!unit.ObjectUnit)
                {
                    Perform(new PlaceUnitAction(unit, model.GetTile(tiles[i++]), false));
                }
            }
            Perform(new PlaceUnitAction(true));
        }

        public const string Level = "SinOfDamnation/Mission 1";

        /// <summary>
        /// The level's mission with the marines deployed and the aliens' opening turn played.
        /// </summary>
        public static SHModel StartPlaying(GameDifficulty difficulty = GameDifficulty.Normal)
        {
            SHModel model = Start(Level, GameType.Single, difficulty);
            Deploy(model, 12, 13, 14);
            PlayAITurn();
            return model;
        }

        public static bool AIHasTurn
        {
            get { return Combat.State == CombatState.Game && SHTurnController.Instance.GetCurrentPlayer().Controller == UnitControllerType.AI; }
        }

        /// <summary>
        /// Steps the AI while it has the turn; tells how many steps it took.
        /// </summary>
        public static int PlayAITurn(int maxSteps = 200)
        {
            int steps = 0;
            while (AIHasTurn && steps < maxSteps)
            {
                AIDecisionHandler.Instance.Step();
                steps++;
            }
            return steps;
        }
    }
}
