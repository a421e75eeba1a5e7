using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.InMission
{
    public class DoorTests
    {
        /// <summary>
        /// "SwordOfHalcyon/Mission 3": the marine of tile 3 walks up to the closed door on tile 27 (two tiles
        /// East) and opens it from the unit panel, then closes it again.
        /// </summary>
        [Fact]
        public void InteractButtonOpensAndClosesTheDoorInFront()
        {
            SHModel model = Mission.Play("SwordOfHalcyon/Mission 3");
            Mission.Deploy();
            SHDoor door = model.GetTile(27).GetDoor();
            SHUnit marine = model.Squads[0].Units[3];
            Mission.Click("Unit 4");
            Mission.Click("tile_19");
            Mission.Click("tile_19");
            Assert.Equal(19, marine.SafeTile.Id);
            Assert.False(door.Opened);
            int ap = marine.AP;

            Mission.Click("interact");
            Assert.True(door.Opened);
            Assert.True(marine.AP < ap);
            Assert.True(model.GetTile(27).IsEmpty());

            Mission.Click("interact");
            Assert.False(door.Opened);
        }
    }
}
