/*
 * Starts Mission 1 in its deploy phase with the deploy panel shown, deploys, and checks the move
 * to the game phase with Faction1 to act. It also checks that each squad unit's view stands at its
 * tile's object position and that the squad panel replaces the deploy panel.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using Xunit;

namespace Game.Tests.InMission
{
    public class DeployTests
    {
        [Fact]
        public void DeployPanelPlacesTheSquadAndConfirmStartsTheGame()
        {
            SHModel model = Mission.Play("MessengerOfPurgatory/Mission 1");
            Assert.True(model.IsPhase<PlaceUnitsPhase>());
            Assert.True(Player.Host.Find("DeployPanel").activeInHierarchy);

            Mission.Deploy();

            Assert.True(model.IsPhase<GamePhase>());
            Assert.Equal(UnitFaction.Faction1, SHTurnController.Instance.GetCurrentPlayer().Faction);
            foreach (SHUnit unit in model.Squads[0].Units)
                Assert.Equal(GameManager.Instance.Grid.GetTile(unit.SafeTile.Id).GetObjectPosition(), UnitManager.GetInstance(unit).transform.position);
            Assert.False(Player.Host.Find("DeployPanel").activeInHierarchy);
            Assert.True(Player.Host.Find("SquadPanel").activeInHierarchy);
        }
    }
}
