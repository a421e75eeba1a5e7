using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model.Actions;

namespace Game.AI
{
    /// <summary>
    /// An alien moves to a reachable tile; the move is offered only when the tile is worth more
    /// than where the unit stands, and the gain is its score.
    /// </summary>
    public class GSMoveTask : UnitTask
    {
        private SHTileModel tile;

        public GSMoveTask(SHPlan plan, SHUnit unit, GamePathNode node) : base(plan, unit, unit.AIData.Group)
        {
            tile = node.Tile;
        }

        public override double GeneralScore { get { return 2.0f; } }

        public override bool Process()
        {
            SHPlan shPlan = plan as SHPlan;
            double oldTileValue = BlipMoveTask.EstimateMoveTileValue(shPlan, unit, unit.SafeTile);
            double newTileValue = BlipMoveTask.EstimateMoveTileValue(shPlan, unit, tile);
            if (newTileValue <= oldTileValue)
            {
                return false;
            }

            scoreModifier = newTileValue - oldTileValue;
            actions.Add(new SHMoveAction(unit, tile, TurnType.None));
            return true;
        }
    }
}
