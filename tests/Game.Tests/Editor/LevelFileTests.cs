/*
 * Saves and loads levels through the editor's file dialogs and checks what comes back: placed
 * objects, trigger flags, the title's modified mark, and a level written under the game's levels
 * folder that then starts as a mission. Each test writes under a new Guid name, so names don't
 * clash. Each deletes its file or folder in a finally, so a run removes what it wrote even when an
 * assert fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Editor
{
    public class LevelFileTests
    {
        static readonly Vector3 A = new Vector3(3f, 0f, 1f), B = new Vector3(5f, 0f, 1f), C = new Vector3(7f, 0f, 1f);

        static void FileDialog(string menu, string name)
        {
            // Opens the menu's dialog, types the name into its FileName box and confirms; the same
            // steps serve SaveAs and Load.
            Host.Click(menu);
            Host.Click("FileName");
            Host.Type(name);
            Host.Click("OK");
        }

        static bool[] TriggersEnabled()
        {
            // Reads each placed trigger's IsEnabled state in the order the scene returns them, so
            // comparing arrays checks the flags and their order together.
            return EditorDriver.Placed<TriggerMarker>().Select(t => (bool)((IEditableComponent)t).GetComponentState()["IsEnabled"]).ToArray();
        }

        [Fact]
        public void LevelIsSavedAndLoadedBackThroughTheFileDialogs()
        {
            EditorDriver.Start();
            EditorDriver.Place("Door", A);
            EditorDriver.Place("Trigger", B);
            // Enabled is clicked for the trigger just placed at B, which is selected. The trigger
            // at C keeps its placed flag, so the two differ.
            Host.Click("Enabled");
            EditorDriver.Place("Trigger", C);
            Assert.Equal(new[] { false, true }, TriggersEnabled());
            string name = "editor-test-" + Guid.NewGuid().ToString("N");
            // SaveAs writes to the data path, inside the scene saves folder, under the name with
            // .xml added.
            string file = Application.dataPath + "/" + SceneManager.Instance.SceneSavesPath + "/" + name + ".xml";
            try
            {
                FileDialog("SaveAs", name);
                Assert.True(File.Exists(file));
                // Saved, the level is no longer marked modified.
                Assert.Equal(SceneManager.Instance.SceneSavesPath + "/" + name, UIBackground.Instance.FileInfoText.text);
                // Empties the scene so the load has to rebuild everything.
                SceneManager.Instance.ResetScene(true);
                Assert.Empty(EditorDriver.Placed<SceneComponent>());

                FileDialog("Load", name);
                Assert.Equal(SceneManager.Instance.SceneSavesPath + "/" + name + ".xml", SceneManager.Instance.SceneName);
                // The door comes back with its ID.
                Assert.Equal("Door_1", EditorDriver.Placed<DoorComp>().Single().ID);
                Assert.Equal(new[] { false, true }, TriggersEnabled());
                // A selection alone does not mark it modified.
                EditorDriver.Click(B);
                Assert.DoesNotContain("*", UIBackground.Instance.FileInfoText.text);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TriggerEnabledBoxShowsTheSavedFlagAfterClicksUndoAndLoad()
        {
            EditorDriver.Start();
            EditorDriver.Place("Trigger", B);
            Func<bool> box = () => EditorDriver.Inspector().GetComponentInChildren<CheckboxButton>().Checked;
            // Two clicks and an Undo; after each one the box and the stored flag must agree.
            foreach (string line in new[] { "Enabled", "Enabled", "Undo" })
            {
                Host.Click(line);
                Assert.Equal(TriggersEnabled().Single(), box());
            }
            string name = "editor-test-" + Guid.NewGuid().ToString("N");
            try
            {
                FileDialog("SaveAs", name);
                FileDialog("Load", name);
                // Selecting the loaded trigger and running a frame lets the inspector show it. The
                // box must then show the saved flag, false, and one click turns both the box and
                // the flag true.
                EditorDriver.Click(B);
                Host.RunFrames(1);
                Assert.False(box());
                Host.Click("Enabled");
                Assert.True(TriggersEnabled().Single() && box());
            }
            finally
            {
                File.Delete(Application.dataPath + "/" + SceneManager.Instance.SceneSavesPath + "/" + name + ".xml");
            }
        }

        [Fact]
        public void LevelSavedUnderTheGameLevelsGetsItsDistancesAndStartsAMission()
        {
            EditorDriver.Start();
            // Places six floor tiles 2 units apart: three along x at 3, 5 and 7, in two rows along
            // z at 3 and 5.
            for (int x = 0; x < 3; x++)
                for (int z = 0; z < 2; z++)
                    EditorDriver.Place("Floor tile", new Vector3(3f + 2f * x, 0f, 3f + 2f * z));
            // The level's squads and units.
            var settings = new XmlDocument();
            // The level's squad of two units, u1 and u2, loaded into the mission settings.
            settings.LoadXml("<Settings><Squads><Squad nameKey=\"SQUAD_A\" hasObjectId=\"\" halfTeamDeploy=\"false\" delayedDeploy=\"false\">"
                + "<Unit unitID=\"SergeantStormBolter\" uniqueID=\"u1\" nameKey=\"\" prefab=\"\" conscious=\"true\" hasObjectId=\"\"/>"
                + "<Unit unitID=\"MarineHeavyFlamer\" uniqueID=\"u2\" nameKey=\"\" prefab=\"\" conscious=\"true\" hasObjectId=\"\"/>"
                + "</Squad></Squads></Settings>");
            MissionSettings.Instance.FromXml(settings.DocumentElement);

            // A new level folder under the game's levels, named with a Guid, with Mission 1 inside
            // it.
            string level = "EditorTest" + Guid.NewGuid().ToString("N") + "/Mission 1";
            string folder = Application.dataPath + "/Resources/Data/Levels/" + level.Split('/')[0];
            Directory.CreateDirectory(folder);
            try
            {
                // A level opened from the game's levels folder is saved back there.
                SceneManager.Instance.SceneName = "Resources/Data/Levels/" + level + ".xml";
                Host.Click("Save");
                Assert.True(File.Exists(folder + "/Mission 1-dist.bytes"));

                // A frame passes before the mission starts from the saved level.
                Host.RunFrames(1);
                SHModel model = GameSetup.StartMission(level);
                Assert.Equal(CombatState.Game, Combat.State);
                // All six placed tiles are game tiles; grid cells can be null, hence the null
                // check.
                Assert.Equal(6, model.Grid.Tiles.Cast<SHTileModel>().Count(t => t != null && t.IsGame));
                // The first player gets the squad's two units.
                Assert.Equal(2, model.GetUnitsByPlayer(Combat.PlayerManager.Players[0]).Count);
            }
            finally
            {
                // Deletes the whole test level folder along with its files.
                Directory.Delete(folder, true);
            }
        }
    }
}
