/*
 * Checks turn handover: the End Turn button passing play to the aliens and back, the turn timer
 * running out, and aliens reaching the board in a chapter mission. Tests that change a global
 * setting save it first and restore it in a finally block so later tests see the old value.
 */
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
            // The count is read before the turn so the test can check that it grew.
            int turn = SHTurnController.Instance.TurnsCount;

            Mission.EndTurn();

            Assert.Equal(UnitFaction.Faction1, SHTurnController.Instance.GetCurrentPlayer().Faction);
            Assert.True(SHTurnController.Instance.TurnsCount > turn);
            Assert.True(Host.Find("EndTurnButton").activeInHierarchy);
        }

        [Fact]
        public void TurnTimerCountsDownAndAtZeroTheAliensTurnBegins()
        {
            // The game's own turn-time setting, shortened for the test and given back after it.
            float turnTime = SystemSettings.Instance.TerminatorTurnTime;
            // A 10-second turn keeps the countdown short enough to run out within the test's frame
            // limits.
            SystemSettings.Instance.TerminatorTurnTime = 10f;
            try
            {
                Mission.Play("MessengerOfPurgatory/Mission 1");
                Mission.Deploy();
                UILabel timer = Host.Find("Timer").GetComponent<UILabel>();
                Host.RunFrames(45);
                // After 45 frames the label must show one second gone.
                Assert.EndsWith("0:09", timer.text);

                // The timer running out must pass play to Faction2 within 600 frames, and the
                // label must then read zero.
                Assert.True(Host.RunUntil(() => SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction2, 600));
                Assert.EndsWith("0:00", timer.text);
            }
            finally
            {
                SystemSettings.Instance.TerminatorTurnTime = turnTime;
            }
        }

        /// <summary>
        /// The chapter mission, played by the SpaceWolves: the aliens come on the board within
        /// the first turns, from the level's entry point.
        /// </summary>
        [Fact]
        public void InTheChapterMissionTheAliensComeWithinTheFirstTurns()
        {
            UnitChapter chapter = SystemSettings.Instance.Chapter;
            SystemSettings.Instance.Chapter = UnitChapter.SpaceWolves;
            try
            {
                SHModel model = Mission.Play("FangsOfFenris/Mission 1");
                Mission.Deploy();
                // Aliens count as arrived once any Faction2 unit has a tile.
                System.Func<bool> aliens = () => model.Units.Exists(u => u.Faction == UnitFaction.Faction2 && ((SHUnit)u).SafeTile != null);
                for (int turn = 0; turn < 4 && !aliens(); turn++)
                    Assert.True(Mission.EndTurn());

                Assert.True(aliens(), "no alien on the board by turn " + SHTurnController.Instance.TurnsCount);
            }
            finally
            {
                SystemSettings.Instance.Chapter = chapter;
            }
        }
    }
}
