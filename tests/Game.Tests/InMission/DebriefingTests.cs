using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.InMission
{
    public class DebriefingTests
    {
        /// <summary>
        /// "SinOfDamnation/Mission 1": the marine with the sample walks into the exit zone on tile 1;
        /// the mission is won, its stars kept, the next one unlocked, and the debriefing panel shows the result and the stats.
        /// </summary>
        [Fact]
        public void AWinningMoveBringsUpTheDebriefingWithTheResultAndStats()
        {
            // A profile whose campaign banner has been set up, as the banner's own default.
            PlayerProfile.Instance.CampaignBannerConfig = "0_0_0_0_0_0_0";
            SHModel model = Mission.Play("SinOfDamnation/Mission 1");
            Mission.Deploy();
            MissionsStats.Instance.SinOfDamnationMissionsNormal[0] = 0;
            SHUnit carrier = model.GetUnitByUniqueId("u2");
            Mission.Click("Unit " + (model.Squads[0].Units.IndexOf(carrier) + 1));
            Mission.Click("tile_1");
            Mission.Click("tile_1");
            Host.RunFrames(120);

            Assert.Equal(CombatState.Finished, Combat.State);
            // A win on Normal is kept as two stars for the mission.
            Assert.Equal(2, MissionsStats.Instance.SinOfDamnationMissionsNormal[0]);
            Assert.True(MissionController.Instance.IsUnlocked("SinOfDamnation/Mission 2"));
            Transform panel = Host.Find("DebriefingPanel").transform;
            Assert.True(panel.gameObject.activeInHierarchy);
            Assert.Equal(Game.Model.Localizer.GetText("GAME_TEXT_DEBRIEFING_VICTORY"), panel.Find("Heading").GetComponent<UILabel>().text);
            Assert.True(panel.Find("Statistics").gameObject.activeInHierarchy);
            Assert.Equal("" + SHTurnController.Instance.CurrentTurn, panel.Find("Statistics/Turns").GetComponent<UILabel>().text);
            Assert.Equal("3/3", panel.Find("Statistics/Survivors").GetComponent<UILabel>().text);
            Assert.True(Host.Find("MainMenuButton").activeInHierarchy);
        }
    }
}
