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
        public void BattleLogShowsItsNewestLineAndScrollsUpToItsOldestAndBack()
        {
            SHModel model = Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            Mission.Click("ToogleBattleLog");
            // Turns are played until the log holds more lines than its window of nine.
            for (int turn = 0; turn < 4 && model.GameLog.Count <= 9; turn++)
                Mission.EndTurn();
            UILabel log = Host.Find("Log").GetComponent<UILabel>();
            Button up = Host.Find("UpButton").GetComponent<Button>();
            Button down = Host.Find("DownButton").GetComponent<Button>();
            string newest = log.text;
            Assert.EndsWith(model.GameLog[model.GameLog.Count - 1], newest);

            for (int i = 0; i < model.GameLog.Count && !up.Inactive; i++)
                Mission.Click("UpButton");
            Assert.StartsWith(model.GameLog[0], log.text);
            for (int i = 0; i < model.GameLog.Count && !down.Inactive; i++)
                Mission.Click("DownButton");
            Assert.Equal(newest, log.text);
        }
    }
}
