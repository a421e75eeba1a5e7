using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.InMission
{
    /// <summary>
    /// On "SwordOfHalcyon/Mission 3" the squad deploys on tiles 0-4 facing East (tile id = x * 8 + y).
    /// </summary>
    public class FireTests
    {
        [Theory]
        [InlineData(1, 32)] // storm bolter
        [InlineData(2, 33)] // assault cannon
        [InlineData(3, 34)] // heavy flamer
        [InlineData(4, 11)] // lightning claws
        [InlineData(5, 12)] // the librarian's storm bolter
        public void UnitPanelWeaponFiresAtAnAlienAndTheHudFollows(int unitNumber, int target)
        {
            SHModel model = Mission.Play("SwordOfHalcyon/Mission 3");
            Mission.Deploy();
            // The dice are taken out with the game's own cheat: the marines always hit.
            model.ExecuteCommand("alwayshit_enable");
            SHUnit alien = Mission.Alien(target, "west");
            SHUnit marine = model.Squads[0].Units[unitNumber - 1];
            SHWeapon weapon = marine.GetWeapons()[0];
            UnitPanel hud = IngameGUIManager.Instance.faction1Elements.UnitPanel;
            Mission.Click("Unit " + unitNumber);

            for (int shot = 0; shot < 3 && !alien.IsDead() && !marine.IsDead(); shot++)
            {
                int ap = marine.AP;
                int loaded = weapon.LoadedAmmo;
                Mission.Click("primaryWeapon");
                Mission.Click("tile_" + target);
                Mission.Click("tile_" + target);
                Assert.Equal(GameStates.UserInput, StateManager.State);
                Assert.True(marine.AP < ap || marine.IsDead());
                Assert.True(weapon.Ammo == 0 || weapon.LoadedAmmo < loaded);
            }

            Assert.True(alien.IsDead() || marine.IsDead());
            // A dead alien leaves the board; a dead marine lies on its tile.
            if (alien.IsDead())
                Assert.Equal(ViewManager.FarPosition, UnitManager.GetInstance(alien).transform.position);
            else
                Assert.False(UnitManager.GetInstance(marine).Animator.Animate);
            if (!marine.IsDead())
            {
                Assert.Equal(marine.PersonalAP, Mission.Lit(hud, "ap"));
                if (weapon.Ammo > 0)
                    Assert.Equal(weapon.LoadedAmmo + "/" + weapon.Ammo, hud.transform.Find("Ammo").GetComponent<UILabel>().text);
            }
            Assert.Equal(model.CP, Mission.Lit(IngameGUIManager.Instance.faction1Elements.SquadPanel, "cp"));
        }
    }
}
