/*
 * Walks one marine through selection from the squad panel, a click on a move-highlighted tile and
 * a confirming click. It then checks the model tile, the AP drop, the view's position and the
 * return to user input.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.InMission
{
    public class MoveTests
    {
        [Fact]
        public void SelectFromTheSquadPanelThenClickATileAndConfirmMovesTheUnit()
        {
            Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            Mission.Click("Unit 2");
            SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
            // Unit 2 on the panel is index 1 of the first squad.
            Assert.Same(SHModel.Instance.Squads[0].Units[1], unit);
            int ap = unit.AP;

            // A tile outside the exit zone (tiles 0 to 2), whose entry wins the mission.
            GridTile target = Mission.TilesInState("selection", "move").Find(t => t.GetId() > 2);
            Mission.Click("tile_" + target.GetId());
            // The first click only marks the tile for confirmation. The move happens on the second
            // click.
            Assert.Equal("confirm", target.GetState("confirmation"));
            Mission.Click("tile_" + target.GetId());

            Assert.Equal(target.GetId(), unit.SafeTile.Id);
            Assert.True(unit.AP < ap);
            Assert.Equal(target.GetObjectPosition(), UnitManager.GetInstance(unit).transform.position);
            Assert.Equal(GameStates.UserInput, StateManager.State);
        }
    }
}
