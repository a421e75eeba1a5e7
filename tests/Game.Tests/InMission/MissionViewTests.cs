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

        [Fact]
        public void BattleLogLongerThanItsWindowScrollsUp()
        {
            SHModel model = Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            Mission.Click("ToogleBattleLog");
            // Turns are played until the log holds more lines than its window of nine.
            for (int turn = 0; turn < 4 && model.GameLog.Count <= 9; turn++)
                Mission.EndTurn();
            UILabel log = Host.Find("Log").GetComponent<UILabel>();
            string shown = log.text;

            Assert.False(Host.Find("UpButton").GetComponent<Button>().Inactive);
            Mission.Click("UpButton");
            Assert.NotEqual(shown, log.text);
        }
    }
}
