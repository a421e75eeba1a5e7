/*
 * Checks marine actions on the first marine turn that Board sets up, with marines on tiles 58 to
 * 61: moving and turning with their AP costs, the refusal of moves onto blocked tiles, and a door
 * that stays open while a unit stands in it.
 */
using System.Collections.Generic;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Rules
{
    public class MarineActionTests
    {
        [Fact]
        public void MarineIsSelectedMovedAndTurnedPayingAP()
        {
            SHModel model = Board.StartMarinesTurn(58, 59, 60, 61);
            // Board places marines in list order, so index 1 is the marine on tile 59.
            SHUnit marine = Board.Marines(model)[1];
            Assert.Equal(0, Combat.TurnController.GetCurrentPlayer().Id);

            Board.Perform(new SelectUnitAction(marine));
            Assert.Same(marine, SHTurnController.Instance.GetCurrentUnit());

            int ap = marine.AP;
            // West is id - 8, so 43 is two steps West of 59 (59, 51, 43) and the move costs 2 AP.
            Board.Perform(new SHMoveAction(marine, model.GetTile(43), TurnType.None));
            Assert.Equal(43, marine.SafeTile.Id);
            Assert.True(model.GetTile(59).IsEmpty());
            Assert.Equal(ap - 2, marine.AP);

            // Facing West, a left turn faces South for 1 AP, then the half turn faces North for 2
            // more, 5 in all.
            Board.Perform(new TurnUnitAction(marine, TurnType.Left));
            Assert.Equal(UnitDirections.South, marine.Direction);
            Assert.Equal(ap - 3, marine.AP);

            Board.Perform(new TurnUnitAction(marine, TurnType.Turn180));
            Assert.Equal(UnitDirections.North, marine.Direction);
            Assert.Equal(ap - 5, marine.AP);
        }

        [Theory]
        [InlineData(58)] // a marine stands there
        [InlineData(27)] // the closed door
        [InlineData(59)] // its own tile
        public void MoveOntoABlockedTileIsRefused(int target)
        {
            SHModel model = Board.StartMarinesTurn(58, 59, 60, 61);
            SHUnit marine = Board.Marines(model)[1];
            int ap = marine.AP;

            // Each refused target leaves the marine on 59 with unchanged AP and adds an
            // ActionIllegalEvent to the resolver's results.
            Board.Perform(new SHMoveAction(marine, model.GetTile(target), TurnType.None));

            Assert.Equal(59, marine.SafeTile.Id);
            Assert.Equal(ap, marine.AP);
            Assert.Contains(Combat.ActionResolver.ResultEvents, e => e is ActionIllegalEvent);
        }

        [Fact]
        public void DoorWithAUnitInItDoesNotClose()
        {
            SHModel model = Board.StartMarinesTurn(58, 59, 60, 61);
            SHUnit marine = Board.Marines(model)[1];
            SHDoor door = model.GetTile(27).GetDoor();
            // Tile 35 is just East of the door (27 + 8); the marine opens the door from there and
            // then steps into the doorway.
            Board.Perform(new SHMoveAction(marine, model.GetTile(35), TurnType.None));
            Board.Perform(new LevelObjectAction(marine, door));
            Board.Perform(new SHMoveAction(marine, model.GetTile(27), TurnType.None));
            int ap = marine.AP;

            // A second use of the door from inside it is refused at no cost.
            Board.Perform(new LevelObjectAction(marine, door));

            Assert.True(door.Opened);
            Assert.Equal(ap, marine.AP);
        }
    }
}
