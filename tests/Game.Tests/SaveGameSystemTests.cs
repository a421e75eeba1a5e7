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
        [Fact]
        public void SlotsAreWrittenToTheSaveFileAndReadBackThroughCryptoHelper()
        {
            GameSetup.InitGlobal();
            SaveGameSystem system = SaveGameSystem.Instance;

            system.SelectForLoad(1);
            PlayerProfile.Instance.PersonalBannerConfig = "one";
            system.Save();
            system.SelectForLoad(2);
            PlayerProfile.Instance.PersonalBannerConfig = "two";
            system.SaveUserData();

            byte[] file = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "save0.dat"));
            Assert.DoesNotContain("SaveSlots", System.Text.Encoding.UTF8.GetString(file));
            XmlDocument saved = CryptoHelper.Instance.Load(new MemoryStream(file));
            Assert.Equal("one", saved.SelectSingleNode("SaveSlots/Slot[MetaData/Num='1']/GameData/Progress/PersonalBannerConfig").InnerText);
            Assert.Equal("two", saved.SelectSingleNode("SaveSlots/Slot[MetaData/Num='2']/GameData/Progress/PersonalBannerConfig").InnerText);

            system.Load(1);
            Assert.Equal("one", PlayerProfile.Instance.PersonalBannerConfig);
        }
    }
}
