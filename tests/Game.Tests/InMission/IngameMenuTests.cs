/*
 * Exercises the in-game menu during a mission: saving into a slot, holding back board clicks while
 * the menu is open, writing option changes when the menu closes, and quitting through a
 * confirmation. Open clicks OptionsButton, asserts that both the menu and its OptionsPanel are
 * active, and returns the menu so tests can check that it closes later.
 */
using System.IO;
using EvteLio.SpaceHulk.GUI;
using Game.Model;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.InMission
{
    /// <summary>
    /// The in-game menu, opened by the tools panel's OptionsButton.
    /// </summary>
    public class IngameMenuTests
    {
        static IngameMenu Open()
        {
            Mission.Click("OptionsButton");
            IngameMenu menu = IngameGUIManager.Instance.IngameMenu;
            Assert.True(menu.gameObject.activeSelf);
            Assert.True(Host.Find("OptionsPanel").activeSelf);
            return menu;
        }

        [Fact]
        public void SaveWritesTheMissionIntoTheChosenSlotAndResumes()
        {
            SHModel model = Mission.Play("SwordOfHalcyon/Mission 3");
            Mission.Deploy();
            IngameMenu menu = Open();

            Mission.Click("SaveButton");
            Assert.True(Host.Find("SavePanel").activeSelf);
            // The first slot button is used; its release parameter is the slot id, which must lie
            // between 7 and 10.
            MenuButton slot = Host.Find("Slots").GetComponentsInChildren<MenuButton>()[0];
            int id = int.Parse(slot.onReleasedEventHandler.Parameter);
            Assert.True(id >= 7 && id <= 10);
            // Clicked on the object found rather than by name, then Mission.Settle lets the save
            // finish.
            Assert.True(UICamera.SimulateClick(slot.gameObject));
            Mission.Settle();

            // After the save the menu is closed again, so play resumes.
            Assert.False(menu.gameObject.activeSelf);
            string file = Path.Combine(Application.persistentDataPath, "save" + id + ".dat");
            // The file is read whole into memory and parsed, and must name the same slot and the
            // mission being played.
            SaveSlot saved = SaveSlot.LoadFromFile(new MemoryStream(File.ReadAllBytes(file)));
            Assert.Equal(id, saved.SlotId);
            Assert.Equal(model.LevelName, saved.MissionKey);
        }

        [Fact]
        public void TheOpenMenuKeepsBoardClicksFromTheBoardUntilBack()
        {
            Mission.Play("MessengerOfPurgatory/Mission 1");
            Mission.Deploy();
            Mission.Click("Unit 1");
            SHUnit unit = SHTurnController.Instance.GetCurrentUnit();
            int ap = unit.AP;
            // The first tile shown as a move target whose id is above 2 becomes the destination.
            string tile = "tile_" + Mission.TilesInState("selection", "move").Find(t => t.GetId() > 2).GetId();
            Open();

            // Both clicks are refused while the menu is open, and the unit's AP stays unchanged.
            Assert.False(Host.Click(tile));
            Assert.False(Host.Click(tile));
            Assert.Equal(ap, unit.AP);
            Mission.Click("BackButton");
            // After Back, the same two clicks move the unit onto that tile.
            Mission.Click(tile);
            Mission.Click(tile);
            Assert.Equal(tile, "tile_" + unit.SafeTile.Id);
        }

        [Fact]
        public void OptionsAreWrittenToTheSettingsWhenTheMenuCloses()
        {
            Mission.Play("SwordOfHalcyon/Mission 3");
            // The starting values are kept so that finally can put them back for later tests in
            // the same run.
            bool endTurn = SystemSettings.Instance.EndTurnConfirmation;
            int speed = SystemSettings.Instance.AnimationSpeedIndex;
            try
            {
                Open();
                Mission.Click("EndTurnCheckBox");
                Assert.Equal(!endTurn, SystemSettings.Instance.EndTurnConfirmation);
                Mission.Click("AnimationSpeedBarNext");
                Mission.Click("BackButton");
                // The speed index wraps over three values, so 2 goes to 0 and 0 goes to 1.
                Assert.Equal((speed + 1) % 3, SystemSettings.Instance.AnimationSpeedIndex);
                Assert.False(Host.Find("OptionsPanel").activeInHierarchy);
            }
            finally
            {
                SystemSettings.Instance.EndTurnConfirmation = endTurn;
                SystemSettings.Instance.AnimationSpeedIndex = speed;
            }
        }

        [Fact]
        public void QuitAskedAndConfirmedLeavesTheMissionThroughGameManagerExit()
        {
            Mission.Play("SwordOfHalcyon/Mission 3");
            Open();
            Mission.Click("QuitButton");
            Assert.True(Host.Find("AreYouSurePanel").activeSelf);
            Mission.Click("YesButton");
            // GameManager.Exit: the mission is freed on the way to the main menu.
            Assert.True(Host.RunUntil(() => Host.CurrentScene == GameManager.UnloadScene, 10));
            Assert.Equal("SwordOfHalcyon/Mission 3", MissionController.Instance.lastMission);
        }
    }
}
