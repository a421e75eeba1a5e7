using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem.Model;
using Xunit;

namespace Game.Tests.InMission
{
    public class RerollTests
    {
        /// <summary>
        /// The command points are rolled when the marines' turn starts; below the maximum the
        /// squad panel offers one reroll. The mission is replayed until a roll falls short.
        /// </summary>
        [Fact]
        public void SquadPanelRerollDrawsTheCommandPointsOnceMore()
        {
            SHModel model = null;
            for (int i = 0; i < 12 && (model == null || !model.RetryCP); i++)
            {
                model = Mission.Play("SwordOfHalcyon/Mission 3");
                Mission.Deploy();
            }
            Assert.True(model.RetryCP);
            Button reroll = IngameGUIManager.Instance.faction1Elements.SquadPanel.rerolButton;
            Assert.True(reroll.Visible);

            Mission.Click("rerollBtn");

            Assert.False(model.RetryCP);
            Assert.InRange(model.CP, 1, model.GetMaxCP());
            Assert.Equal(model.CP, Mission.Lit(IngameGUIManager.Instance.faction1Elements.SquadPanel, "cp"));
            Assert.False(reroll.Visible);
        }
    }
}
