using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model;
using Player;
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

        /// <summary>
        /// "MessengerOfPurgatory/Mission 1": a first click on the closed door of tile 27 with the
        /// assault cannon's marine hints the chance to shoot the door down, not an empty tile's 100,
        /// and so does the tile picked through the weapon button; with an alien in the open doorway,
        /// the alien's chance.
        /// </summary>
        [Fact]
        public void ADoorTileHintsTheChanceToShootItDown()
        {
            SHModel model = Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            Mission.Click("Unit 4");
            Mission.Click("tile_27");

            int chance = model.Squads[0].Units[3].GetWeapon(0).GetPercentHit(model.GetTile(27), true);
            Assert.InRange(chance, 1, 99);
            string hint = string.Format(Localizer.GetText("GAME_TEXT_TILEINFO_PROTOHIT"), chance);
            Assert.Equal(hint, Host.Find("CursorHint").transform.Find("Label").GetComponent<UILabel>().text);

            Mission.Click("primaryWeapon");
            Mission.Click("tile_27");
            Assert.Equal(hint, Host.Find("CursorHint").transform.Find("Label").GetComponent<UILabel>().text);

            // An alien in the open doorway is what the shot takes: its chance is hinted, not the door's.
            model.GetTile(27).GetDoor().Opened = true;
            Assert.NotNull(Mission.Alien(27, "west"));
            Mission.Click("Unit 4");
            Mission.Click("tile_27");
            int alienChance = model.Squads[0].Units[3].GetWeapon(0).GetPercentHit(model.GetTile(27));
            Assert.Equal(string.Format(Localizer.GetText("GAME_TEXT_TILEINFO_PROTOHITENEMY"), alienChance), Host.Find("CursorHint").transform.Find("Label").GetComponent<UILabel>().text);
        }

        /// <summary>
        /// "MessengerOfPurgatory/Mission 1": the assault cannon shoots the door on tile 27 down (the
        /// marines always hit), then a marine moves and End Turn hands back after the aliens' turn.
        /// </summary>
        [Fact]
        public void AShotDoorGoesDownAndPlayGoesOn()
        {
            SHModel model = Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            model.ExecuteCommand("alwayshit_enable");
            SHDoor door = model.GetTile(27).GetDoor();
            Mission.Click("Unit 4");
            Mission.Click("tile_27");
            Mission.Click("tile_27");
            Assert.True(door.Crashed);
            Mission.Click("ToogleBattleLog");
            Assert.EndsWith(Localizer.GetText("GAME_TEXT_SHWEAPON_RANGEDATTACK_DOORDESTROYED"), Host.Find("Log").GetComponent<UILabel>().text);

            SHUnit marine = model.Squads[0].Units[0];
            Mission.Click("Unit 1");
            Mission.Click("tile_50");
            Mission.Click("tile_50");
            Assert.Equal(50, marine.SafeTile.Id);
            int turn = SHTurnController.Instance.TurnsCount;
            Mission.EndTurn();
            Assert.True(SHTurnController.Instance.TurnsCount > turn);
            Assert.Equal(UnitFaction.Faction1, SHTurnController.Instance.GetCurrentPlayer().Faction);
        }
    }
}
