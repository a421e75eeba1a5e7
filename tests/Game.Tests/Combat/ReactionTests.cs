/*
 * Tests the marines' reactions in the aliens' turn: overwatch and guard fire, overwatch range,
 * jams and how they are cleared, and line of sight past doors and walls. The helpers build on each
 * other. OverwatchingSergeant sets up the sergeant on (0,4) facing East, then AlienStepsIntoSight
 * or JamOnOverwatch end the turn and march aliens onto row y 4 of his sight. Tile ids follow
 * Board's x * 8 + y.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Battle
{
    public class ReactionTests
    {
        /// <summary>Sergeant on 4 (0,4) facing East on overwatch; the marines' turn is ended.</summary>
        private static SHUnit OverwatchingSergeant(bool guard)
        {
            Board.Start(("u1", 4));
            SHUnit sergeant = Board.Unit("u1");
            // The flag picks the mode; the asserts pin that exactly one of guard and overwatch is
            // set and that the order left him 2 AP.
            Board.Do(new OverwatchAction(sergeant, guard));
            Assert.Equal(!guard, sergeant.OverwatchMode);
            Assert.Equal(guard, sergeant.GuardMode);
            Assert.Equal(2, sergeant.PersonalAP);
            return sergeant;
        }

        /// <summary>In the aliens' turn an alien put on (6,3) steps into the sergeant's row.</summary>
        private static List<GamePathNode> AlienStepsIntoSight()
        {
            // Hands the turn to the aliens, so the alien's move is taken in their turn.
            Board.EndTurn();
            SHUnit alien = Board.Alien(51, UnitDirections.North);
            // Going from 51 (6,3) to 52 (6,4) puts the alien on the sergeant's row y 4, where his
            // East-facing sight runs. The last node of the move holds whatever reactions followed
            // it.
            MoveOKEvent move = Board.Event<MoveOKEvent>(Board.Do(new SHMoveAction(alien, SHModel.Instance.GetTile(52), TurnType.None)));
            Assert.NotNull(move);
            return move.MoveNodes.Cast<GamePathNode>().ToList();
        }

        [Fact]
        public void GuardGivesNoReactionFire()
        {
            OverwatchingSergeant(true);
            List<GamePathNode> path = AlienStepsIntoSight();

            // In guard mode the final step draws no overwatch event.
            Assert.Empty(path.Last().OverwatchEventsAfterMove);
        }

        [Theory]
        [InlineData(100, true)]
        [InlineData(108, false)]
        public void OverwatchCoversTwelveTiles(int tile, bool covered)
        {
            // The sergeant on (0,4) faces East. Tile 100 is (12,4), twelve tiles along his row,
            // and 108 is (13,4), thirteen tiles. Both lie within the bolter's reach, but only the
            // first lies within overwatch.
            Board.Start(("u1", 4));
            SHUnit sergeant = Board.Unit("u1");
            SHUnit alien = Board.Alien(tile, UnitDirections.West);

            Assert.Contains(SHModel.Instance.GetTile(tile), sergeant.GetRangeWeapon().GetAvailableTiles().Cast<SHTileModel>());
            Assert.Equal(covered, sergeant.GetOverwatchWeapon().CanDoOverwatchAttack(alien));
        }

        /// <summary>Aliens keep stepping into the overwatching sergeant's sight until his bolter rolls a double.</summary>
        private static SHWeapon JamOnOverwatch(SHUnit sergeant)
        {
            SHWeapon bolter = sergeant.GetOverwatchWeapon();
            Board.EndTurn();
            // Runs at most 300 moves and stops at the first jam; each alien step between 51 and 52
            // in the aliens' turn gives the overwatch a chance to fire. When 52 is empty, because
            // its alien was shot or stepped back, an alien is put on 51 and moved up. Otherwise
            // the alien on 52 steps back.
            for (int i = 0; i < 300 && !bolter.Jammed; i++)
            {
                SHModel model = SHModel.Instance;
                if (model.GetTile(52).IsEmpty())
                {
                    Board.Alien(51, UnitDirections.North);
                    Board.Do(new SHMoveAction(model.GetTile(51).Unit, model.GetTile(52), TurnType.None));
                }
                else
                {
                    Board.Do(new SHMoveAction(model.GetTile(52).Unit, model.GetTile(51), TurnType.None));
                }
            }
            Assert.True(bolter.Jammed);
            Assert.False(bolter.CanShoot());
            return bolter;
        }

        [Fact]
        public void AJamWithoutCommandPointsIsClearedForOneAP()
        {
            SHUnit sergeant = OverwatchingSergeant(false);
            // Spends every command point, so nothing clears the jam on its own and the marine has
            // to clear it himself.
            SHModel.Instance.UseCP(SHModel.Instance.CP);
            SHWeapon bolter = JamOnOverwatch(sergeant);

            // Back in the marines' turn the jam is still there. The unjam leaves 3 AP, and a
            // second unjam has no jam to clear, so it is refused.
            Board.EndTurn();
            Assert.True(bolter.Jammed);
            List<IResultEvent> events = Board.Do(new UnjamAction(sergeant, bolter));
            Assert.NotNull(Board.Event<UnjamEvent>(events));
            Assert.False(bolter.Jammed);
            Assert.Equal(3, sergeant.PersonalAP);
            Assert.IsType<ActionIllegalEvent>(Board.Do(new UnjamAction(sergeant, bolter)).Single());
        }

        [Fact]
        public void AJamIsClearedForACommandPointAtTheAliensNextAction()
        {
            SHUnit sergeant = OverwatchingSergeant(false);
            SHWeapon bolter = JamOnOverwatch(sergeant);
            int cp = SHModel.Instance.CP;

            // Placing the alien on 60 (7,4) is one action, and the bolter is still jammed after
            // it. By the end of the next action, on 61 (7,5), the jam is gone and exactly one
            // command point has been spent.
            Board.Alien(60, UnitDirections.North);
            Assert.True(bolter.Jammed);
            Board.Alien(61, UnitDirections.North);
            Assert.False(bolter.Jammed);
            Assert.Equal(cp - 1, SHModel.Instance.CP);
        }

        [Theory]
        [InlineData(11, 43, false, false)] // through the closed door on 27
        [InlineData(11, 43, true, true)]   // through the opened door
        [InlineData(40, 47, false, false)] // through the wall between y 5 and 6
        [InlineData(40, 45, false, true)]  // up to the wall
        [InlineData(40, 33, false, true)]  // diagonally ahead in an open room
        [InlineData(40, 19, false, true)]  // at the edge of the 90 degree arc
        public void LineOfSightStopsAtClosedDoorsAndWalls(int marineTile, int alienTile, bool openDoor, bool seen)
        {
            SHModel model = Board.Start(("u1", marineTile));
            SHUnit sergeant = Board.Unit("u1");
            Board.Alien(alienTile, UnitDirections.West);
            if (openDoor)
            {
                // The sergeant on 11 opens the door with the level-object action.
                Board.Do(new LevelObjectAction(sergeant, model.GetTile(27).GetLevelObject<SHDoor>()));
                Assert.True(model.GetTile(27).GetLevelObject<SHDoor>().Opened);
            }

            Assert.Equal(seen, sergeant.GetLoSTiles().Cast<SHTileModel>().Any(t => t.Id == alienTile));
        }
    }
}
