/*
 * Starts MessengerOfPurgatory/Mission 1 and checks the model it builds: combat in the game state,
 * 64 tiles for the 8x8 room, two players, four units for the first, at least one squad and a door
 * on tile 27.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Rules
{
    public class MissionStartTests
    {
        [Fact]
        public void MissionStartsFromAShippedLevel()
        {
            SHModel model = GameSetup.StartMission("MessengerOfPurgatory/Mission 1");

            Assert.Equal(CombatState.Game, Combat.State);
            Assert.Equal(64, model.Grid.Count);
            Assert.Equal(2, Combat.PlayerManager.Players.Count);
            Assert.Equal(4, model.GetUnitsByPlayer(Combat.PlayerManager.Players[0]).Count);
            Assert.NotEmpty(model.Squads);
            Assert.NotNull(model.GetTile(27).GetLevelObject<SHDoor>());
        }
    }
}
