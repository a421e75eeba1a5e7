using System.IO;
using System.Xml;
using GarroTix.Core;
using GarroTix.SaveGameSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveGameSystemTests
    {
        private class SlotDataController : ISaveGameController
        {
            public string Current = "<Mission>none</Mission>";
            public string Loaded;

            public void Init(int maxSlotNums) { }
            public string New() { return "<Mission>new</Mission>"; }
            public string Save() { return Current; }
            public void Load(string gameData) { Loaded = gameData; }
            public void Delete(int slotNum) { }
        }

        [Fact]
        public void SlotsAreWrittenToTheSaveFileAndReadBackThroughCryptoHelper()
        {
            Application.HostPersistentDataPath = Path.Combine(Path.GetTempPath(), "savetest-" + System.Guid.NewGuid());
            GameObject saveObject = new GameObject("SaveSystem");
            saveObject.AddComponent<RunFileSaveSystem>();

            SaveGameSystem system = SaveGameSystem.Instance;
            system.LoadMemoryStream();
            system.OptionsGetter = doc => doc.CreateElement("Options");
            system.AchievementsGetter = doc => doc.CreateElement("Achievements");
            SlotDataController controller = new SlotDataController();
            system.Init(controller, "TEST");
            Assert.True(system.IsFirstExecutionOfTheGame);

            system.SelectForLoad(1);
            controller.Current = "<Mission>one</Mission>";
            system.Save();
            system.SelectForLoad(2);
            controller.Current = "<Mission>two</Mission>";
            system.SaveUserData();

            byte[] file = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "save0.dat"));
            Assert.DoesNotContain("SaveSlots", System.Text.Encoding.UTF8.GetString(file));
            XmlDocument saved = CryptoHelper.Instance.Load(new MemoryStream(file));
            Assert.Equal("one", saved.SelectSingleNode("SaveSlots/Slot[MetaData/Num='1']/GameData/Mission").InnerText);
            Assert.Equal("two", saved.SelectSingleNode("SaveSlots/Slot[MetaData/Num='2']/GameData/Mission").InnerText);

            system.Load(1);
            Assert.Contains("<Mission>one</Mission>", controller.Loaded);
        }
    }
}
