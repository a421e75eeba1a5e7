/*
 * Checks that mission control state is saved with the model and restored. A variable, two Enabled
 * flags and the Tyranids' win flag are changed, and the model is saved into a memory stream. A
 * fresh mission is then started, and loading the stream brings every change back.
 */
using System.IO;
using EvteLio.MissionControlSystem;
using EvteLio.SpaceHulk.Serialization;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Scripting
{
    public class SaveTests
    {
        [Fact]
        public void ScriptingStateIsSavedWithTheMissionAndRestoredOnLoad()
        {
            SHModel model = ScriptedMission.Start();
            ScriptedMission.DeployAll(model);
            ScriptedMission.Entity("Var3").Value = 4;
            ScriptedMission.Entity("Level.AfterAction.Enabled").Value = 0;
            ScriptedMission.Entity("Level.ExitZone_1.Enabled").Value = 0;
            ScriptedMission.Entity("Tyranids.HasWon").Value = 1;
            MemoryStream save = new MemoryStream();
            save.Write(new byte[4], 0, 4);
            SHSerializer.SaveModelToFile(save);

            ScriptedMission.Start();
            SHSerializer.LoadModelFromFile(save);

            // Each value differs from what the fresh start would give, so equality shows it came
            // from the stream.
            Assert.Equal(4, ScriptedMission.Value("Var3"));
            Assert.Equal(0, ScriptedMission.Value("Level.AfterAction.Enabled"));
            Assert.Equal(0, ScriptedMission.Value("Level.ExitZone_1.Enabled"));
            // The restored ExitZone_1 flag reaches the tiles too: tile 0 no longer counts as exit
            // zone.
            Assert.False(SHModel.Instance.GetTile(0).IsExitZone);
            Assert.Equal(MissionControlManager.GameWinStates.Tyranids, MissionControlManager.Instance.GameWinState);
        }
    }
}
