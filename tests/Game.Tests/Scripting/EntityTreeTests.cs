/*
 * Checks that mission control entities, addressed by dotted paths, read the live model and write
 * back into it. Counts, a weapon's ammo and a door's state are read. Writing ammo, door and alive
 * values then changes the unit, the door and the derived counts, and Random.D6 samples stay within
 * 1 to 6.
 */
using System.Linq;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Scripting
{
    public class EntityTreeTests
    {
        [Fact]
        public void EntitiesReadAndWriteTheLiveModel()
        {
            SHModel model = ScriptedMission.Start();
            ScriptedMission.DeployAll(model);
            SHUnit flamer = model.GetUnitByUniqueId("u3");
            SHDoor door = model.GetTile(27).GetLevelObject<SHDoor>();

            // Five in play matches the five units DeployAll places, and a closed door reads 0.
            Assert.Equal(5, ScriptedMission.Value("SpaceMarines.InPlayCount"));
            Assert.Equal(2, ScriptedMission.Value("Level.DeployZone_A.TerminatorsCount"));
            Assert.Equal(flamer.GetWeapon(0).LoadedAmmo, ScriptedMission.Value("SpaceMarines.u3.Weapon1.LoadedAmmo"));
            Assert.Equal(0, ScriptedMission.Value("Level.Door_1.Opened"));

            ScriptedMission.Entity("SpaceMarines.u3.Weapon1.LoadedAmmo").Value = 2;
            ScriptedMission.Entity("Level.Door_1.Opened").Value = 1;
            ScriptedMission.Entity("SpaceMarines.u1.IsAlive").Value = 0;

            Assert.Equal(2, flamer.GetWeapon(0).LoadedAmmo);
            Assert.True(door.Opened);
            Assert.True(model.GetUnitByUniqueId("u1").IsDead());
            Assert.Equal(4, ScriptedMission.Value("SpaceMarines.InPlayCount"));
            Assert.Equal(1, ScriptedMission.Value("SpaceMarines.KilledCount"));

            // With 200 rolls, a run with no 6 is very unlikely, though not impossible.
            float[] rolls = Enumerable.Range(0, 200).Select(i => ScriptedMission.Value("Random.D6")).ToArray();
            Assert.All(rolls, roll => Assert.InRange(roll, 1, 6));
            Assert.Contains(6, rolls);
        }
    }
}
