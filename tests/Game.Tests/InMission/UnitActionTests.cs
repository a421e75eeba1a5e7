/*
 * Presses the unit panel's guard, unjam and reload buttons on marines with the loadouts listed
 * above. Each test compares the model's mode, weapon state and AP before and after the click.
 * Where a precondition such as a jam or empty magazine is needed, it is set directly on the weapon
 * object before the click.
 */
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.InMission
{
    /// <summary>
    /// On "SwordOfHalcyon/Mission 3" unit 1 carries a storm bolter, unit 2 an assault cannon, unit 4 claws.
    /// </summary>
    public class UnitActionTests
    {
        [Fact]
        public void GuardButtonPutsAClawedMarineOnGuardForItsOverwatchCost()
        {
            SHModel model = Mission.Play("SwordOfHalcyon/Mission 3");
            Mission.Deploy();
            // Index 3 is the panel's Unit 4, the clawed marine.
            SHUnit marine = model.Squads[0].Units[3];
            Mission.Click("Unit 4");
            int ap = marine.AP;

            Mission.Click("guard");

            Assert.True(marine.GuardMode);
            // Guard costs exactly the overwatch AP constant, and its button goes inactive once it
            // is used.
            Assert.Equal(ap - OverwatchAction.APCost, marine.AP);
            Assert.True(IngameGUIManager.Instance.faction1Elements.UnitPanel.transform.Find("Actions/guard").GetComponent<ActionButton>().Inactive);
        }

        [Fact]
        public void UnjamButtonTakesThePrimaryWeaponsPlaceWhileJammedAndClearsIt()
        {
            SHModel model = Mission.Play("SwordOfHalcyon/Mission 3");
            Mission.Deploy();
            SHUnit marine = model.Squads[0].Units[0];
            SHWeapon bolter = marine.GetRangeWeapon();
            // As a shot's double leaves it, while another unit is selected.
            Mission.Click("Unit 2");
            // The jam is set while another unit is selected, so unit 1's panel is shown again with
            // the weapon already jammed.
            bolter.Jammed = true;
            Mission.Click("Unit 1");
            Assert.True(Player.Host.Find("unjam").GetComponent<ActionButton>().Visible);
            // While the weapon is jammed, unjam is shown in place of the primary weapon button.
            Assert.False(Player.Host.Find("primaryWeapon").GetComponent<ActionButton>().Visible);
            int ap = marine.AP;

            Mission.Click("unjam");

            Assert.False(bolter.Jammed);
            Assert.True(marine.AP < ap);
            Assert.True(Player.Host.Find("primaryWeapon").GetComponent<ActionButton>().Visible);
        }

        [Fact]
        public void ReloadButtonRefillsTheAssaultCannonFromAClip()
        {
            SHModel model = Mission.Play("SwordOfHalcyon/Mission 3");
            Mission.Deploy();
            SHUnit marine = model.Squads[0].Units[1];
            SHWeapon cannon = marine.GetRangeWeapon();
            // The magazine is emptied before the unit is selected, so a reload is possible.
            cannon.LoadedAmmo = 0;
            int clips = cannon.RemainClips;
            Mission.Click("Unit 2");
            int ap = marine.AP;

            Mission.Click("reload");

            // A reload fills the magazine to the weapon's full ammo, uses one clip and costs the
            // weapon's reload AP.
            Assert.Equal(cannon.Ammo, cannon.LoadedAmmo);
            Assert.Equal(clips - 1, cannon.RemainClips);
            Assert.Equal(ap - cannon.ReloadCost, marine.AP);
        }
    }
}
