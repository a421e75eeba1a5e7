using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using Xunit;

namespace Game.Tests.InMission
{
    public class OverwatchTests
    {
        /// <summary>
        /// The sergeant on overwatch down the room's south row; an alien placed at its end comes on
        /// in the aliens' turn and is shot as it moves (a turn more while it lives through the fire).
        /// </summary>
        [Fact]
        public void OverwatchFromTheUnitPanelShootsTheAlienInItsTurn()
        {
            SHModel model = Mission.Play("SwordOfHalcyon/Mission 3");
            Mission.Deploy();
            // The dice are taken out with the game's own cheat: the marines always hit.
            model.ExecuteCommand("alwayshit_enable");
            SHUnit marine = model.Squads[0].Units[0];
            SHUnit alien = null;
            for (int turn = 0; turn < 4 && (alien == null || !alien.IsDead()) && !marine.IsDead(); turn++)
            {
                if (alien == null)
                    alien = Mission.Alien(40, "west");
                Mission.Click("Unit 1");
                int ap = marine.AP;
                Mission.Click("overwatch");
                Assert.True(marine.OverwatchMode);
                Assert.True(marine.AP < ap);
                Assert.Equal(marine.PersonalAP, Mission.Lit(IngameGUIManager.Instance.faction1Elements.UnitPanel, "ap"));

                Mission.EndTurn();
            }

            Assert.True(alien.IsDead());
            Assert.Equal(ViewManager.FarPosition, UnitManager.GetInstance(alien).transform.position);
            Assert.False(marine.OverwatchMode);
        }

        /// <summary>
        /// The sergeant and the assault cannon watch the same row: once the sergeant's shot kills
        /// the alien, the cannon does not fire at its empty tile.
        /// </summary>
        [Fact]
        public void OverwatchStopsOnceTheAlienIsDead()
        {
            SHModel model = Mission.Play("SwordOfHalcyon/Mission 3");
            Mission.Deploy();
            model.ExecuteCommand("alwayshit_enable");
            // No blips come in this aliens' turn, so the placed alien is the only one to shoot.
            EvteLio.MissionControlSystem.Expression.Parse("Tyranids.BlipStack.DrawPerTurn=0").Execute();
            SHUnit alien = Mission.Alien(40, "west");
            SHWeapon cannon = model.Squads[0].Units[1].GetOverwatchWeapon();
            int ammo = cannon.LoadedAmmo;
            for (int i = 1; i <= 2; i++)
            {
                Mission.Click("Unit " + i);
                Mission.Click("overwatch");
            }

            Mission.EndTurn();

            Assert.True(alien.IsDead());
            Assert.Equal(ammo, cannon.LoadedAmmo);
        }
    }
}
