using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using Xunit;

namespace Game.Tests.InMission
{
    /// <summary>
    /// A hotseat game of "MessengerOfPurgatory/Mission 1" (8x8, tile id = x * 8 + y, the aliens'
    /// lurk zone enters on tile 6): the alien player's turn played by hand from its panels.
    /// </summary>
    public class HotseatTests
    {
        /// <summary>
        /// Deploys both sides and plays the marines' turn, up to the alien player's.
        /// </summary>
        static SHModel AlienPlayersTurn()
        {
            SHModel model = Mission.Play("MessengerOfPurgatory/Mission 1", GameType.P2P);
            Mission.Deploy();
            Mission.Click("lurk_6");
            Mission.Click("lurk_6");
            // The marines' turn: the marine of tile 61 walks West to tile 45.
            Mission.Click("Unit 4");
            foreach (string tile in new[] { "tile_53", "tile_53", "tile_45", "tile_45" })
                Mission.Click(tile);
            Mission.Click("EndTurnButton");
            Mission.Click("YesButton");
            return model;
        }

        [Fact]
        public void AlienPlayerPlacesMovesRevealsAttacksAndEndsItsTurn()
        {
            SHModel model = AlienPlayersTurn();
            Assert.Equal(UnitFaction.Faction2, SHTurnController.Instance.GetCurrentPlayer().Faction);
            Assert.True(model.IsPhase<PlaceBlipsFromStackPhase>());
            Mission.Click("lurk_6");
            int reveals = 0;
            BlipRevealAction.BlipEvent count = blip => reveals++;
            BlipRevealAction.OnBlipRevealed += count;
            Mission.Click("reveal");
            BlipRevealAction.OnBlipRevealed -= count;
            // The sight lines' listener hears of the revealed blip once.
            Assert.Equal(1, reveals);
            Mission.Click("exitLurk");
            Mission.Click("ConfirmButton");
            SHUnit alien = model.GetTile(6).Unit;
            Assert.Equal(UnitClassID.Genestealer, alien.ClassID);
            Mission.Click("tile_37");
            Mission.Click("tile_37");
            Assert.Equal(37, alien.SafeTile.Id);
            int ap = alien.AP;
            Mission.Click("attack");
            Mission.Click("unit_1004");
            Mission.Click("unit_1004");
            Assert.True(alien.AP < ap);
            Mission.Click("EndTurnButton");
            Mission.Click("YesButton");

            Assert.Equal(UnitFaction.Faction1, SHTurnController.Instance.GetCurrentPlayer().Faction);
        }

        [Fact]
        public void TheAlienPanelEndsTheActingAliensTurn()
        {
            SHModel model = AlienPlayersTurn();
            Mission.Click("lurk_6");
            Mission.Click("reveal");
            Mission.Click("exitLurk");
            Mission.Click("ConfirmButton");
            SHUnit alien = model.GetTile(6).Unit;
            Assert.True(alien.AP > 0);
            Mission.Click("EndUnitTurn");
            Assert.Equal(0, alien.AP);
        }
    }
}
