using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using Xunit;

namespace Game.Tests.InMission
{
    public class TurnTests
    {
        [Fact]
        public void EndTurnButtonPlaysTheAliensTurnAndHandsBack()
        {
            SHModel model = Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            int turn = SHTurnController.Instance.TurnsCount;

            Mission.Click("EndTurnButton");
            Mission.Click("YesButton");
            Host.RunUntil(() => StateManager.State == GameStates.UserInput, 3000);

            Assert.Equal(UnitFaction.Faction1, SHTurnController.Instance.GetCurrentPlayer().Faction);
            Assert.True(SHTurnController.Instance.TurnsCount > turn);
            Assert.True(Host.Find("EndTurnButton").activeInHierarchy);
        }
    }
}
