using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Platform
{
    using Mission = Game.Tests.InMission.Mission;

    public class TouchTests
    {
        [Fact]
        public void OnATouchPlatformATapSelectsAPanMovesAndAPinchZoomsTheCamera()
        {
            RuntimePlatform platform = Application.HostPlatform;
            Application.HostPlatform = RuntimePlatform.Android;
            try
            {
                Mission.Play("MessengerOfPurgatory/Mission 1");
                Mission.Deploy();
                Assert.True(InputManager.Instance.MobileMode);
                Camera camera = CameraManager.Instance.GetActiveCamera();

                // A tap on a tile the unit may move to marks it, a second tap there moves him.
                // The camera looks down on it, as its zoom animation (art the host lacks) holds it.
                SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
                // A tile outside the exit zone (tiles 0 to 2), whose entry wins the mission.
                GridTile target = Game.Tests.InMission.Mission.TilesInState("selection", "move").Find(t => t.GetId() > 2);
                CameraManager.Instance.PanTo(target.GetObjectPosition(), true);
                camera.transform.localPosition = new Vector3(0, 16, -10);
                camera.transform.localRotation = Quaternion.Euler(58, 0, 0);
                Vector2 at = camera.WorldToScreenPoint(target.GetObjectPosition());
                Tap(at);
                Assert.Equal("confirm", target.GetState("confirmation"));
                Tap(at);
                Assert.Equal(target.GetId(), unit.SafeTile.Id);

                // One finger dragged right pans the board camera left, as the board follows it.
                Transform rig = CameraManager.Instance.OverviewCamera.Container;
                Vector3 before = rig.position;
                Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);
                Touches(Finger(0, TouchPhase.Began, centre));
                for (int i = 1; i <= 2; i++)
                    Touches(Finger(0, TouchPhase.Moved, centre + new Vector2(12 * i, 0), new Vector2(12, 0)));
                Touches();
                Assert.Equal(IOSInput.InputStates.None, InputManager.Instance.IOSInputReference.State);
                Assert.True(rig.position.x < before.x, before + " to " + rig.position);

                // Two fingers spread apart zoom in: the field of view narrows.
                float fov = camera.fieldOfView;
                Touches(Finger(0, TouchPhase.Began, centre - new Vector2(100, 0)), Finger(1, TouchPhase.Began, centre + new Vector2(100, 0)));
                for (int i = 0; i <= 10; i++)
                    Touches(Finger(0, TouchPhase.Moved, centre - new Vector2(100 + 10 * i, 0)), Finger(1, TouchPhase.Moved, centre + new Vector2(100 + 10 * i, 0)));
                Assert.Equal(IOSInput.InputStates.Zoom, InputManager.Instance.IOSInputReference.State);
                Touches();
                Assert.True(camera.fieldOfView < fov, "field of view " + camera.fieldOfView);
            }
            finally
            {
                Input.SetTouches();
                // A gesture makes buttons skip their next click until its timer runs out.
                Host.RunUntil(() => !EvteLio.SpaceHulk.GUI.Button.skipNextEvent, 300);
                // The mission is left as the in-game menu's Quit leaves it, so its touch input ends here.
                GameManager.Exit(false);
                Host.RunUntil(() => Host.CurrentScene == GameManager.UnloadScene, 10);
                Application.HostPlatform = platform;
            }
        }

        static void Tap(Vector2 at)
        {
            Touches(Finger(0, TouchPhase.Began, at));
            Touches();
            Mission.Settle();
        }

        static Touch Finger(int id, TouchPhase phase, Vector2 position, Vector2 delta = default(Vector2))
        {
            return new Touch { fingerId = id, phase = phase, position = position, deltaPosition = delta };
        }

        /// <summary>The fingers on the screen for one frame.</summary>
        static void Touches(params Touch[] touches)
        {
            Input.SetTouches(touches);
            Host.RunFrames(1);
        }
    }
}
