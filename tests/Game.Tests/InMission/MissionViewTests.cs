/*
 * Checks what the player sees once a mission is loaded: the loading controller gone, unit views
 * standing on their tiles' positions, the marines' HUD root active, the battle log paging, and the
 * strategic camera panning with the left stick. Each test starts with Mission.Play, adds
 * Mission.Deploy where the board must be in play, and reads scene objects found by name.
 */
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
                // Only units with a tile that are still in play are compared, since other units
                // have no board position to match.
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
            // The bottom-most text is kept so it can be compared exactly once the log is scrolled
            // back down.
            string newest = log.text;
            Assert.EndsWith(model.GameLog[model.GameLog.Count - 1], newest);

            // Up is clicked until the button goes inactive. The cap of one click per log line
            // stops the loop if the button never does.
            for (int i = 0; i < model.GameLog.Count && !up.Inactive; i++)
                Mission.Click("UpButton");
            // At the top, the label starts with the oldest entry.
            Assert.StartsWith(model.GameLog[0], log.text);
            for (int i = 0; i < model.GameLog.Count && !down.Inactive; i++)
                Mission.Click("DownButton");
            Assert.Equal(newest, log.text);
        }

        [Fact]
        public void TheStickPansTheStrategicViewAlongItsOwnTurn()
        {
            Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            Host.Key(UnityEngine.KeyCode.M);
            Mission.Click("TurnLeft");
            StrategicCamera camera = CameraManager.Instance.StrategicCamera;
            // The start position is taken only once the container's yaw has reached the rotation
            // target, so the quarter turn is finished.
            Assert.True(Host.RunUntil(() => camera.Container.eulerAngles.y == camera.RotationTargetY, 300));
            UnityEngine.Vector3 start = camera.GetTargetPosition();

            // Up on the stick, held for 20 frames, moves the target along the view's own forward.
            Host.Pad("LeftStick 0 1");
            Host.RunFrames(20);
            Host.Pad("LeftStick 0 0");
            UnityEngine.Vector3 moved = camera.GetTargetPosition() - start;
            Assert.Equal(CameraType.STRATEGIC, CameraManager.Instance.GetActiveCameraType());
            Assert.True(moved.magnitude > 5f, "moved " + moved);
            // A move longer than 5 units within 1 degree of the container's forward shows the pan
            // followed the turned view and not a world axis.
            Assert.True(UnityEngine.Vector3.Angle(moved, camera.Container.forward) < 1f, moved + " against " + camera.Container.forward);
        }
    }
}
