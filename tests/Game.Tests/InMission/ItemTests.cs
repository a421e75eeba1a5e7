/*
 * Two item tests on "SinOfDamnation/Mission 1" that find units by their deployment tile. The servo
 * skull is activated, set down on the first available tile with a double click, and must cost its
 * ApCost, stand on that tile and leave the sergeant with no activable kit. The sample is handed to
 * the librarian in front for exactly one AP.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.InMission
{
    /// <summary>
    /// "SinOfDamnation/Mission 1": the sergeant with the servo skull deploys on tile 12, the
    /// marine with the sample on 13 and the librarian on 14, all facing North (one tile up).
    /// </summary>
    public class ItemTests
    {
        [Fact]
        public void ServoSkullIsSetDownOnAChosenTileForItsAP()
        {
            SHModel model = Mission.Play("SinOfDamnation/Mission 1");
            Mission.Deploy();
            SHUnit sergeant = model.GetTile(12).Unit;
            SHServoSkull skull = (SHServoSkull)sergeant.GetActivableKit();
            Mission.Click("Unit 1");
            int ap = sergeant.AP;

            Mission.Click("activateObject");
            // The first tile GetAvailableTiles offers is the one the skull is placed on.
            SHTileModel tile = (SHTileModel)skull.GetAvailableTiles()[0];
            Mission.Click("tile_" + tile.Id);
            Mission.Click("tile_" + tile.Id);

            Assert.Equal(ap - skull.ApCost, sergeant.AP);
            Assert.NotNull(skull.ObjectUnit);
            // Assert.Same checks that the placed object stands on that very tile model.
            Assert.Same(tile, skull.ObjectUnit.SafeTile);
            Assert.Null(sergeant.GetActivableKit());
        }

        [Fact]
        public void SampleIsHandedToTheAllyInFront()
        {
            SHModel model = Mission.Play("SinOfDamnation/Mission 1");
            Mission.Deploy();
            SHUnit marine = model.GetTile(13).Unit;
            SHUnit librarian = model.GetTile(14).Unit;
            Mission.Click("Unit 2");
            int ap = marine.AP;

            // One click hands the sample over, with no target tile picked, since the ally stands
            // right in front.
            Mission.Click("object");

            Assert.False(marine.HasObject());
            Assert.True(librarian.HasObject());
            Assert.Equal(ap - 1, marine.AP);
        }
    }
}
