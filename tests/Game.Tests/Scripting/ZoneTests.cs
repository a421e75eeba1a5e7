/*
 * Tests how a scripted mission's level zones drive the model. Deploy zones decide which tiles each
 * squad may spawn on. Exit zones flag tiles and feed the marine exit and in-play counters. An
 * action zone lets a unit spend AP to run scripted effects. Each test calls ScriptedMission.Start,
 * then sets script entity values and checks how the model responds.
 */
using System.Linq;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Scripting
{
    public class ZoneTests
    {
        [Fact]
        public void DeployZonesGiveEachSquadItsOwnTiles()
        {
            SHModel model = ScriptedMission.Start();

            Assert.Equal(new[] { 56, 57 }, model.GetMarineSpawnPoints(model.Squads[0]).Select(t => t.Id));
            Assert.Equal(new[] { 61, 62, 63 }, model.GetMarineSpawnPoints(model.Squads[1]).Select(t => t.Id));

            // Disabling this zone's entity is expected to leave squad 1 with no spawn tiles on the
            // next query.
            ScriptedMission.Entity("Level.DeployZone_B.Enabled").Value = 0;
            Assert.Empty(model.GetMarineSpawnPoints(model.Squads[1]));
        }

        [Fact]
        public void ExitZoneMarksItsTilesAndMarinesThatLeaveAreCounted()
        {
            SHModel model = ScriptedMission.Start();
            ScriptedMission.DeployAll(model);
            Assert.True(model.GetTile(0).IsExitZone);

            // Marking one marine as exited should give an exit count of 1 and leave 4 marines in
            // play.
            ScriptedMission.Entity("SpaceMarines.u1.HasExited").Value = 1;
            Assert.Equal(1, ScriptedMission.Value("SpaceMarines.ExitCount"));
            Assert.Equal(4, ScriptedMission.Value("SpaceMarines.InPlayCount"));

            ScriptedMission.Entity("Level.ExitZone_1.Enabled").Value = 0;
            Assert.False(model.GetTile(0).IsExitZone);
        }

        [Fact]
        public void ActionZoneRunsItsExpressionsAtItsAPCost()
        {
            SHModel model = ScriptedMission.Start();
            ScriptedMission.DeployAll(model);
            SHUnit unit = model.GetUnitByUniqueId("u1");
            // Moves u1 from spawn tile 56 onto tile 40, which this test expects to lie inside the
            // action zone, before selecting it.
            model.GetTile(56).RemoveUnit(unit);
            model.GetTile(40).PoseUnit(unit);
            Combat.ActionResolver.PerformAction(new SelectUnitAction(unit));
            CustomActionView view = new CustomActionView();
            int ap = unit.AP;

            Assert.True(view.IsAvaliable());
            Combat.ActionResolver.PerformAction(new CustomAction(unit));

            // One use costs 2 AP, sets Var2 to 1 and opens the door on tile 27, after which the
            // action is no longer offered.
            Assert.Equal(ap - 2, unit.AP);
            Assert.Equal(1, ScriptedMission.Value("Var2"));
            Assert.True(model.GetTile(27).GetLevelObject<SHDoor>().Opened);
            Assert.False(view.IsAvaliable());
        }
    }
}
