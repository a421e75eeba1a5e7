using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Rules
{
    public class PathAndSightTests
    {
        /// <summary>
        /// A marine on tile 35 facing West, the closed door ahead on 27 (see Board for the layout).
        /// </summary>
        [Theory]
        [InlineData(26, 1)] // diagonally ahead, past the door's side wall
        [InlineData(43, 2)] // straight back
        [InlineData(34, 2)] // to the side: a quarter turn, then a step
        [InlineData(27, -1)] // the closed door
        public void MarinePathCostsAP(int target, int expectedAP)
        {
            SHModel model = Board.StartMarinesTurn(58, 59, 60, 61);
            SHUnit marine = Board.Marines(model)[1];

            Dictionary<int, GamePathNode> nodes;
            PathHelper.Instance.SearchForTiles(model.GetTile(35), marine, 4, UnitDirections.West, false, null, out nodes);

            GamePathNode node;
            Assert.Equal(expectedAP, nodes.TryGetValue(target, out node) ? node.AP : -1);
        }

        [Fact]
        public void SightIsStoppedByClosedDoorsWallsAndUnits()
        {
            SHModel model = Board.StartMarinesTurn(58, 59, 60, 61);
            SHDoor door = model.GetTile(27).GetDoor();

            Assert.False(Sees(model, 59, 19));
            Assert.True(Sees(model, 59, 35));
            Assert.False(Sees(model, 57, 62));
            Board.Perform(new LevelObjectAction(Board.Marines(model)[1], door));
            Assert.True(door.Opened);
            Assert.True(Sees(model, 59, 19));
            Assert.False(Sees(model, 28, 26));
        }

        private static bool Sees(SHModel model, int from, int to)
        {
            Dictionary<int, bool> cache = null;
            return ActionHelper.Instance.SHLoSCheck(model.GetTile(from), model.GetTile(to), null, ref cache);
        }
    }
}
