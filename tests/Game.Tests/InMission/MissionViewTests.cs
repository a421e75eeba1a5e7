using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using EvteLio.SpaceHulk.GUI;
using Player;
using Xunit;

namespace Game.Tests.InMission
{
    public class MissionViewTests
    {
        [Fact]
        public void LoadingScreenGivesWayToTheBoardWithTheUnitsAndTheHud()
        {
            SHModel model = Mission.Play("MessengerOfPurgatory/Mission 1");

            Assert.Null(LevelLoadingController.Instance);
            Assert.Equal(GameStates.UserInput, StateManager.State);
            foreach (GameUnit unit in model.Units)
            {
                SHUnit u = (SHUnit)unit;
                if (u.SafeTile != null && !u.IsOutOfPlay())
                    Assert.Equal(GameManager.Instance.Grid.GetTile(u.SafeTile.Id).GetObjectPosition(), UnitManager.GetInstance(u).transform.position);
            }
            Assert.True(IngameGUIManager.Instance.faction1Elements.Root.activeSelf);
        }
    }
}
