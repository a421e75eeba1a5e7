/*
 * Drives the BloodAngels librarian's psychic actions through the HUD on "SwordOfHalcyon/Mission 3"
 * and checks the model afterwards. A shared helper swaps the chapter setting, replays and deploys
 * the mission until a condition on the model holds, restores the setting, and then selects unit 5.
 * Each test then clicks an action button, and a tile twice where one is needed, and compares psi
 * points, command points or board contents with the action classes' constants.
 */
using System.Linq;
using Game.Model;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.InMission
{
    /// <summary>
    /// "SwordOfHalcyon/Mission 3" played with the BloodAngels chapter: unit 5 is the librarian.
    /// </summary>
    public class LibrarianTests
    {
        /// <summary>
        /// Replays the mission until the condition holds because the condition can depend on a roll
        /// made at turn start, as with command points below the maximum. It returns the selected
        /// librarian.
        /// </summary>
        static SHUnit Librarian(System.Func<SHModel, bool> until)
        {
            UnitChapter chapter = SystemSettings.Instance.Chapter;
            // The chapter decides which squad is fielded. The finally block puts the old value
            // back even if a play or the assertion throws.
            SystemSettings.Instance.Chapter = UnitChapter.BloodAngels;
            try
            {
                SHModel model = null;
                // The loop stops as soon as the condition holds, after at most 12 plays. If none
                // of them satisfies it, the assertion below fails the test.
                for (int i = 0; i < 12 && (model == null || !until(model)); i++)
                {
                    model = Mission.Play("SwordOfHalcyon/Mission 3");
                    Mission.Deploy();
                }
                Assert.True(until(model));
            }
            finally
            {
                SystemSettings.Instance.Chapter = chapter;
            }
            // Selection happens after the setting is restored. The mission already played with
            // BloodAngels stays in place.
            Mission.Click("Unit 5");
            SHUnit librarian = SHTurnController.Instance.GetCurrentUnit();
            Assert.Equal(UnitClassID.Librarian, librarian.ClassID);
            return librarian;
        }

        /// <summary>
        /// Prescience is offered below the maximum command points; the mission is replayed until
        /// the roll falls short.
        /// </summary>
        [Fact]
        public void PrescienceFillsTheCommandPointsForPsiPoints()
        {
            SHUnit librarian = Librarian(m => m.CP < m.GetMaxCP());
            int psi = librarian.PsiPoints;

            Mission.Click("librarianPrescience");

            Assert.Equal(SHModel.Instance.GetMaxCP(), SHModel.Instance.CP);
            // Psi points drop by exactly the action's cost constant.
            Assert.Equal(psi - PrescienceAction.PsiCost, librarian.PsiPoints);
            Assert.True(librarian.PsiPowerUsed);
        }

        [Fact]
        public void ForceBarrierIsRaisedOnAChosenFreeTileInSight()
        {
            SHUnit librarian = Librarian(m => true);
            int psi = librarian.PsiPoints;
            // The target must be a game tile, be empty and lie within the place range by box
            // distance from the librarian's tile. First throws if no tile in sight qualifies.
            SHTileModel tile = librarian.GetLoSTiles().Cast<SHTileModel>().First(t => t.IsGame && t.IsEmpty() && t.GetBoxDistance(librarian.SafeTile) <= ForceBarrierAction.PlaceRange);

            Mission.Click("librarianForceBarrier");
            // The first click picks the tile and the second confirms it.
            Mission.Click("tile_" + tile.Id);
            Mission.Click("tile_" + tile.Id);

            Assert.NotNull(tile.GetLevelObject<ForceBarrier>());
            Assert.Equal(psi - ForceBarrierAction.PsiCost, librarian.PsiPoints);
        }

        [Fact]
        public void PsychicStormOnATargetIsOfferedOnlyOnTilesWithAnAlien()
        {
            SHUnit librarian = Librarian(m => true);
            SHTileModel tile = librarian.GetLoSTiles().Cast<SHTileModel>().First(t => t.IsGame && t.IsEmpty() && t.GetBoxDistance(librarian.SafeTile) <= PsychicStormAction.AttackRange);
            Mission.Alien(tile.Id, "west");

            // The librarian is selected again after the alien is placed, so that its button is the
            // one pressed.
            Mission.Click("Unit 5");
            Mission.Click("librarianPsiStormTarget");

            // Offered tiles are those whose "selection" group is in the "battle" state.
            System.Collections.Generic.List<int> offered = Mission.TilesInState("selection", "battle").ConvertAll(t => t.GetId());
            Assert.Contains(tile.Id, offered);
            // No offered tile may be empty, so only tiles with a unit on them may be targeted.
            Assert.DoesNotContain(offered, id => SHModel.Instance.GetTile(id).IsEmpty());
        }
    }
}
