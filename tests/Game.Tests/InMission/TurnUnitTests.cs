/*
 * Checks marine facing. A step to a side tile turns the unit and then moves it, for 2 AP. Clicking
 * the unit's own tile and then a neighbour turns it in place: 1 AP for a quarter turn and 2 more
 * for an about-turn. The view's forward follows the model direction. Further checks cover the
 * overview camera's TurnLeft and TurnRight buttons, which shift its rotation target by 90 degrees.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.InMission
{
    public class TurnUnitTests
    {
        [Fact]
        public void ATileToTheSideTurnsTheMarineBeforeItSteps()
        {
            Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            SHUnit unit = null;
            SHTileModel side = null;
            UnitDirections facing = UnitDirections.None;
            // Each unit is tried twice: even i turns left and odd i turns right, and i / 2 + 1 is
            // the panel number. For example, i = 2 and i = 3 both select Unit 2. The search stops
            // at the first suitable side tile.
            for (int i = 0; side == null && i < 2 * SHModel.Instance.Squads[0].Units.Count; i++)
            {
                Mission.Click("Unit " + (i / 2 + 1));
                unit = SHTurnController.Instance.GetCurrentUnit();
                facing = i % 2 == 0 ? TileModel.TurnLeft(unit.Direction) : TileModel.TurnRight(unit.Direction);
                side = unit.SafeTile.GetTileInDirection(facing);
                // A side tile is rejected if it is occupied or not highlighted for a move.
                if (side != null && (!side.IsEmpty() || GameManager.Instance.Grid.GetTile(side.Id).GetState("selection") != "move"))
                    side = null;
            }
            Assert.NotNull(side);
            int ap = unit.AP;
            int start = unit.SafeTile.Id;

            Mission.Click("tile_" + side.Id);
            Mission.Click("tile_" + side.Id);

            Assert.Equal(facing, unit.Direction);
            // Two AP go, one for the turn and one for the step.
            Assert.Equal(ap - 2, unit.AP);
            Transform view = UnitManager.GetInstance(unit).transform;
            Vector3 step = GameManager.Instance.Grid.GetTile(side.Id).GetObjectPosition() - GameManager.Instance.Grid.GetTile(start).GetObjectPosition();
            Assert.Equal(GameManager.Instance.Grid.GetTile(side.Id).GetObjectPosition(), view.position);
            // The view's forward must lie within 1 degree of the step's direction, so the unit
            // turned before moving.
            Assert.True(Vector3.Angle(step, view.forward) < 1f, "the view faces " + view.forward + " the step " + step + " facing " + unit.Direction);
        }

        [Fact]
        public void ATileNextToTheConfirmedOwnTileTurnsTheMarineInPlace()
        {
            Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            Mission.Click("Unit 2");
            SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
            SHTileModel start = unit.SafeTile;
            UnitDirections facing = TileModel.TurnLeft(unit.Direction);
            int ap = unit.AP;

            // Clicking the unit's own tile first makes the next neighbour click a turn in place
            // instead of a move.
            Mission.Click("tile_" + start.Id);
            Mission.Click("tile_" + start.GetTileInDirection(facing).Id);

            Assert.Equal(facing, unit.Direction);
            Assert.Equal(start, unit.SafeTile);
            // A quarter turn costs 1 AP.
            Assert.Equal(ap - 1, unit.AP);
            UnitManager view = UnitManager.GetInstance(unit);
            // The test waits for the view's pending event to clear so the rotation animation has
            // ended before its forward is read.
            Host.RunUntil(() => view.AsyncEvent == null, 300);
            Vector3 side = GameManager.Instance.Grid.GetTile(start.GetTileInDirection(facing).Id).GetObjectPosition() - GameManager.Instance.Grid.GetTile(start.Id).GetObjectPosition();
            Assert.True(Vector3.Angle(side, view.transform.forward) < 1f, "the view faces " + view.transform.forward);

            // An about-turn is shown as two quarter turns and leaves the view facing the other way.
            Mission.Click("tile_" + start.Id);
            Mission.Click("tile_" + start.GetTileInDirection(TileModel.Turn180(facing)).Id);
            Assert.Equal(TileModel.Turn180(facing), unit.Direction);
            // The about-turn costs 2 more AP, so 3 are spent in total.
            Assert.Equal(ap - 3, unit.AP);
            Host.RunUntil(() => view.AsyncEvent == null, 300);
            Assert.True(Vector3.Angle(-side, view.transform.forward) < 1f, "the view faces " + view.transform.forward);
        }

        [Fact]
        public void TurnLeftAndTurnRightRotateTheOverviewCamera()
        {
            Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            BaseCamera camera = CameraManager.Instance.OverviewCamera;
            float start = camera.RotationTargetY;

            Mission.Click("TurnLeft");
            Host.RunFrames(60);
            // The target is wrapped into 0 to 360 by Mathf.Repeat and compared to two decimals.
            // For example, a start of 300 gives 30.
            Assert.Equal(Mathf.Repeat(start + 90f, 360f), camera.RotationTargetY, 2);
            Assert.True(Quaternion.Angle(camera.Container.rotation, Quaternion.Euler(0f, start + 90f, 0f)) < 1f, "the camera is at " + camera.Container.eulerAngles.y);

            Mission.Click("TurnRight");
            // Only the target is checked, so no frames are run after TurnRight.
            Assert.Equal(start, camera.RotationTargetY, 2);
        }
    }
}
