/*
 * Checks that a running mission survives a save and load round trip. MissionPlay starts it and
 * plays it to the marines' turn. A SaveSlot header and the serialized model are written into one
 * memory stream. Then the live model is dropped and the stream is read back into a new
 * SHModel.Instance, which keeps the level name, marine count and current player and still takes a
 * next-turn action.
 */
using System.IO;
using EvteLio.SpaceHulk.Serialization;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.Mission
{
    public class SaveLoadTests
    {
        [Fact]
        public void ARunningMissionIsSavedIntoASlotAndLoadedBackIntoAModelThatPlaysOn()
        {
            SHModel model = MissionPlay.StartPlaying();
            int marines = model.GetUnitsByPlayer(Combat.PlayerManager.Players[0]).Count;
            MemoryStream slot = new MemoryStream();
            new SaveSlot(6, MissionController.Instance.GetMission(model.LevelName), model.CurrentGameType, model.CurrentGameDifficulty).SaveToFile(6, slot);
            SHSerializer.SaveModelToFile(slot);

            // Clearing Combat.Model before loading gives the NotSame check its point: the loaded
            // instance has to come from the stream.
            Combat.Model = null;
            SHSerializer.LoadModelFromFile(slot);

            SHModel loaded = SHModel.Instance;
            Assert.NotSame(model, loaded);
            Assert.Equal(model.LevelName, loaded.LevelName);
            Assert.Equal(marines, loaded.GetUnitsByPlayer(Combat.PlayerManager.Players[0]).Count);
            Assert.Equal(UnitFaction.Faction1, Combat.TurnController.GetCurrentPlayer().Faction);
            MissionPlay.Perform(new NextTurnAction());
            Assert.Equal(UnitFaction.Faction2, Combat.TurnController.GetCurrentPlayer().Faction);
        }
    }
}
