/*
 * Tests the marines' attacks in their own turn: storm bolter fire, the assault cannon's sustained
 * fire, reload and malfunction, the heavy flamer's area, and close combat. Each test puts aliens
 * in front of a marine on 40 (5,0) facing North. Dice decide most outcomes, so the tests loop
 * shots or rounds, resetting AP to 4 each time, until the outcome comes. They assert only on
 * results that hold whichever way the dice fell.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Battle
{
    public class ShootingTests
    {
        [Fact]
        public void StormBolterShotsKillAnAlienInSight()
        {
            SHModel model = Board.Start(("u1", 40));
            SHUnit sergeant = Board.Unit("u1");
            // Tile 44 (5,4) is four tiles straight ahead in column 5.
            SHUnit alien = Board.Alien(44, UnitDirections.South);
            SHWeapon bolter = sergeant.GetRangeWeapon();

            Assert.Contains(model.GetTile(44), bolter.GetAvailableTiles().Cast<SHTileModel>());
            // At most 30 shots; SetAP(4) before each shot keeps AP from running out over the loop.
            for (int shot = 0; shot < 30 && !alien.IsDead(); shot++)
            {
                sergeant.SetAP(4);
                Assert.NotNull(Board.Event<AttackEvent>(Board.Do(new ActivateItemAction(sergeant, model.GetTile(44), bolter))));
            }

            Assert.True(alien.IsDead());
            Assert.True(model.GetTile(44).IsEmpty());
            Assert.Equal(1, model.KilledGSCount);
        }

        [Fact]
        public void AssaultCannonKeepsSustainedFireOnASurvivorAndReloads()
        {
            SHModel model = Board.Start(("u2", 40));
            SHUnit gunner = Board.Unit("u2");
            SHWeapon cannon = gunner.GetRangeWeapon();
            Board.Alien(44, UnitDirections.South);
            // The hit chance against a fresh target, which the sustained-fire chance must beat.
            int fresh = cannon.GetPercentHit(model.GetTile(44));
            int shots = 0;
            // Fires until the magazine is empty, putting a new alien on 44 whenever the last one
            // died. The count of 10 shows that each shot uses one round of a 10-round load.
            while (cannon.LoadedAmmo > 0)
            {
                SHUnit alien = model.GetTile(44).IsEmpty() ? Board.Alien(44, UnitDirections.South) : model.GetTile(44).Unit;
                gunner.SetAP(4);
                Board.Do(new ActivateItemAction(gunner, model.GetTile(44), cannon));
                shots++;
                if (!alien.IsDead())
                {
                    // a second shot at the same survivor hits on 4+ instead of 5+
                    Assert.Same(alien, cannon.SustainedFireObject);
                    Assert.True(cannon.GetPercentHit(model.GetTile(44)) > fresh);
                }
            }

            Assert.Equal(10, shots);
            Assert.False(cannon.CanShoot());
            gunner.SetAP(4);
            // With the magazine empty, reloading is the only action taken. It fills 10 rounds from
            // the last spare clip and spends all 4 AP; with no clip left, a second reload is
            // refused.
            List<IResultEvent> events = Board.Do(new ReloadAction(gunner, cannon));
            Assert.IsType<ActionOKEvent>(events.Single());
            Assert.Equal(10, cannon.LoadedAmmo);
            Assert.Equal(0, cannon.RemainClips);
            Assert.Equal(0, gunner.PersonalAP);
            Assert.True(cannon.CanMalfunction());
            Assert.IsType<ActionIllegalEvent>(Board.Do(new ReloadAction(gunner, cannon)).Single());
        }

        [Fact]
        public void AssaultCannonMalfunctionKillsItsBearer()
        {
            SHModel model = Board.Start(("u2", 40));
            SHUnit gunner = Board.Unit("u2");
            Board.Alien(44, UnitDirections.South);
            // Forces a malfunction on the cannon's shot. The finally turns it off again even when
            // an assert fails, so the cheat does not stay on.
            model.Cheats.Malfunction = true;
            try
            {
                List<IResultEvent> events = Board.Do(new ActivateItemAction(gunner, model.GetTile(44), gunner.GetRangeWeapon()));

                Assert.True(gunner.IsDead());
                // The bearer shows up among the attack's exploded targets.
                Assert.Contains(Board.Event<AttackEvent>(events).ExplodedTargets, t => t.Unit == gunner);
            }
            finally
            {
                model.Cheats.Malfunction = false;
            }
        }

        [Fact]
        public void HeavyFlamerBurnsTheTargetAreaAndTheAliensInIt()
        {
            SHModel model = Board.Start(("u3", 40));
            SHUnit flamer = Board.Unit("u3");
            // Aliens on 43 (5,3) and 44 (5,4) stand one behind the other in the flamer's column.
            SHUnit first = Board.Alien(43, UnitDirections.South);
            SHUnit second = Board.Alien(44, UnitDirections.South);

            // Aimed at 43, the flame covers 44 as well.
            List<IResultEvent> events = Board.Do(new ActivateItemAction(flamer, model.GetTile(43), flamer.GetRangeWeapon()));

            AttackEvent attack = Board.Event<AttackEvent>(events);
            Assert.True(model.GetTile(43).Flamed);
            Assert.True(model.GetTile(44).Flamed);
            Assert.Equal(2, attack.Targets.Count);
            // Each target is either killed or survives, so kills plus survivors make 2 however the
            // dice fell.
            Assert.Equal(2, model.KilledGSCount + attack.Targets.Count(t => !t.Killed));
            Assert.Equal(5, flamer.GetRangeWeapon().LoadedAmmo);
        }

        [Fact]
        public void CloseCombatKillsTheSideTheDiceGoAgainst()
        {
            SHModel model = Board.Start(("u4", 40));
            SHUnit marine = Board.Unit("u4");
            // Tile 41 (5,1) is straight ahead of the marine, within close-combat reach.
            SHUnit alien = Board.Alien(41, UnitDirections.South);
            SHWeapon weapon = marine.GetCloseWeapon();

            Assert.Contains(model.GetTile(41), weapon.GetAvailableTiles().Cast<SHTileModel>());
            AttackEvent fight = null;
            // Exchanges go on while both stand, with AP reset each time, up to 50 rounds.
            for (int round = 0; round < 50 && !alien.IsDead() && !marine.IsDead(); round++)
            {
                marine.SetAP(4);
                fight = Board.Event<AttackEvent>(Board.Do(new ActivateItemAction(marine, model.GetTile(41), weapon)));
                Assert.NotNull(fight);
            }

            // The last exchange's dice: the alien is killed when the marine won it, else the alien defended and the marine died.
            Assert.Equal(fight.Targets.Single().Killed, alien.IsDead());
            // Exactly one of the two is dead.
            Assert.NotEqual(alien.IsDead(), marine.IsDead());
        }

        [Fact]
        public void MarineSurvivingACloseAssaultFromItsSideTurnsToTheAttacker()
        {
            SHModel model = Board.Start(("u4", 40));
            SHUnit marine = Board.Unit("u4");
            // Deployed on (5,0), the marine faces North.
            Assert.Equal(UnitDirections.North, marine.Direction);
            // Hands the turn to the aliens so the alien can attack.
            Board.EndTurn();
            // The dice are taken out with the game's own cheat: the aliens roll 1, the marines 6.
            model.ExecuteCommand("alwayshit_enable");
            // Tile 32 (4,0) is the tile West of the marine, on his side; the alien faces East
            // toward him.
            SHUnit alien = Board.Alien(32, UnitDirections.East);

            Assert.NotNull(Board.Event<AttackEvent>(Board.Do(new ActivateItemAction(alien, model.GetTile(40), alien.GetCloseWeapon()))));

            Assert.False(marine.IsDead());
            // Having survived, the marine has turned West to face his attacker.
            Assert.Equal(UnitDirections.West, marine.Direction);
        }
    }
}
