/*
 * Checks the librarians' psychic powers on the combat board. Each test puts a librarian on 40
 * (5,0) facing North, with two aliens side by side ahead of it on 44 (5,4) and 52 (6,4).
 * Board.Start gets the chapter its librarian belongs to.
 */
using System.Collections.Generic;
using System.Linq;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Battle
{
    public class PsychicTests
    {
        [Fact]
        public void PsychicStormSpendsThreePointsOncePerTurn()
        {
            SHModel model = Board.Start(UnitChapter.BloodAngels, ("l1", 40));
            SHUnit librarian = Board.Unit("l1");
            Assert.Equal(UnitClassID.Librarian, librarian.ClassID);
            Board.Alien(44, UnitDirections.South);
            Board.Alien(52, UnitDirections.South);

            // An area storm aimed at 44 also takes in the alien next to it on 52, so it has two
            // targets.
            AttackEvent storm = Board.Event<AttackEvent>(Board.Do(new PsychicStormAction(librarian, model.GetTile(44), PsychicAttackType.Area)));

            Assert.Equal(2, storm.Targets.Count);
            Assert.Equal(17, librarian.PsiPoints);
            // In the same turn a second storm is refused, even one aimed at a single target.
            Assert.IsType<ActionIllegalEvent>(Board.Do(new PsychicStormAction(librarian, model.GetTile(44), PsychicAttackType.Target)).Single());
            // Two turn ends bring the marines' turn back, and that clears the used-power flag.
            Board.EndTurn();
            Board.EndTurn();
            Assert.False(librarian.PsiPowerUsed);
        }

        [Fact]
        public void LivingLightningChainsFromAlienToAlien()
        {
            SHModel model = Board.Start(UnitChapter.SpaceWolves, ("w1", 40));
            SHUnit librarian = Board.Unit("w1");
            Board.Alien(44, UnitDirections.South);
            Board.Alien(52, UnitDirections.South);

            // The bolt starts at 44 and passes on to the neighbouring alien on 52.
            AttackEvent bolt = Board.Event<AttackEvent>(Board.Do(new LivingLightningAction(librarian, model.GetTile(44))));

            Assert.Equal(2, bolt.Targets.Count);
            Assert.Equal(17, librarian.PsiPoints);
        }
    }
}
