/*
 * Moves a marine from its deploy tile onto an action zone or a ladder and presses the button that
 * appears there. The helper looks up the unit on a tile and clicks its squad panel number, which
 * is its index plus one. It then checks that the unit became current.
 */
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.InMission
{
    /// <summary>
    /// "SinOfDamnation/Mission 1", six by six (tile id = x * 6 + y, North up): the squad deploys
    /// on tiles 12-14 facing North; an action zone lies on 15 and a ladder on 17 leads to 5.
    /// </summary>
    public class ZoneTests
    {
        static SHUnit Select(SHModel model, int tile)
        {
            SHUnit unit = model.GetTile(tile).Unit;
            // If the unit is not in the first squad, IndexOf gives -1, the click targets "Unit 0"
            // and the click assertion fails.
            Mission.Click("Unit " + (model.Squads[0].Units.IndexOf(unit) + 1));
            Assert.Same(unit, SHTurnController.Instance.GetCurrentUnit());
            return unit;
        }

        [Fact]
        public void ActionZoneButtonShowsOnTheZoneAndRunsItsActionForItsAP()
        {
            SHModel model = Mission.Play("SinOfDamnation/Mission 1");
            Mission.Deploy();
            SHUnit marine = Select(model, 14);
            // The button is hidden while the marine is off the zone.
            Assert.False(Player.Host.Find("actionZone").activeSelf);
            Mission.Click("tile_15");
            Mission.Click("tile_15");
            Assert.Equal(15, marine.SafeTile.Id);
            Assert.True(Player.Host.Find("actionZone").activeSelf);
            int ap = marine.AP;

            Mission.Click("actionZone");

            // The zone's action costs exactly 1 AP.
            Assert.Equal(ap - 1, marine.AP);
        }

        [Fact]
        public void LadderButtonClimbsToTheTileItLeadsToWhateverAPAreLeftForTheStep()
        {
            SHModel model = Mission.Play("SinOfDamnation/Mission 1");
            Mission.Deploy();
            SHUnit marine = Select(model, 14);
            Mission.Click("tile_17");
            Mission.Click("tile_17");
            Assert.Equal(17, marine.SafeTile.Id);
            int ap = marine.AP;

            Mission.Click("useLadder");

            Assert.Equal(5, marine.SafeTile.Id);
            // Only a drop in AP is required, since the climb's cost is not fixed by this test.
            Assert.True(marine.AP < ap);
        }
    }
}
