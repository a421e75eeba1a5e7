/*
 * Checks mission deployment using the shared Board helpers. In Mission 1, place actions only queue
 * marines on tiles, and the marines take those tiles when the deploy is confirmed. In Mission 2,
 * units start already placed and there is no placement phase.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using Xunit;

namespace Game.Tests.Rules
{
    public class DeployTests
    {
        [Fact]
        public void MarinesArePlacedOnChosenDeployTilesAndConfirmed()
        {
            SHModel model = GameSetup.StartMission("MessengerOfPurgatory/Mission 1");
            List<SHUnit> marines = Board.Marines(model);
            Assert.True(model.IsPhase<PlaceUnitsPhase>());

            // Tile 20 is refused: marine 0 gets no pending tile, and the loop below then queues it
            // on 58.
            Board.Perform(new PlaceUnitAction(marines[0], model.GetTile(20), false));
            Assert.Null(marines[0].TileToDeploy);

            for (int i = 0; i < 4; i++)
            {
                Board.Perform(new PlaceUnitAction(marines[i], model.GetTile(58 + i), false));
            }
            Assert.Equal(59, marines[1].TileToDeploy.Id);
            // Before confirmation the choice lives only in TileToDeploy, and SafeTile stays empty.
            Assert.Null(marines[1].SafeTile);

            // Confirming ends the phase, moves each marine to its pending tile facing West, and
            // clears the pending tile.
            Board.Perform(new PlaceUnitAction(true));

            Assert.False(model.IsPhase<PlaceUnitsPhase>());
            Assert.Equal(new[] { 58, 59, 60, 61 }, marines.Select(u => u.SafeTile.Id));
            Assert.All(marines, u => Assert.Equal(UnitDirections.West, u.Direction));
            Assert.All(marines, u => Assert.Null(u.TileToDeploy));
        }

        [Fact]
        public void StaticDeployPlacesTheListedUnitsAtMissionStart()
        {
            SHModel model = GameSetup.StartMission("MessengerOfPurgatory/Mission 2");

            List<int> tiles = Board.Marines(model).Select(u => u.SafeTile.Id).ToList();
            Assert.Equal(new[] { 56, 57, 58, 59 }, tiles.OrderBy(t => t));
            Assert.False(model.IsPhase<PlaceUnitsPhase>());

            // With every pooled tile taken, each listed unit is skipped and stays where it is.
            PlaceUnitAction.PerformStaticDeploy();
            // Compared in unsorted order, so each unit must keep its own tile, not just the same
            // set.
            Assert.Equal(tiles, Board.Marines(model).Select(u => u.SafeTile.Id));
        }
    }
}
