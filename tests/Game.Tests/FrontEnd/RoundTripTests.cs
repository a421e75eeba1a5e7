/*
 * Drives the front end from the hub through the campaign and mission-selection screens into a
 * running mission, then leaves it with GameManager.Exit(false) and checks that the main menu comes
 * back settled. Menu.Stop sits in finally, so a failed assertion still ends the run.
 */
using EvteLio.SpaceHulk.GUI;
using Player;
using Xunit;

namespace Game.Tests.FrontEnd
{
    public class RoundTripTests
    {
        [Fact]
        public void AMissionStartedFromTheMenuLeavesThroughGameManagerExitBackToTheHub()
        {
            Menu.StartAtHub();
            try
            {
                // Clicked in this order, each asserted with its own name as the failure message,
                // with 60 frames run before the next click.
                foreach (string button in new[] { "CampaignButton", "SelectMissionButton", "999_MessengerOfPurgatory", "999_MessengerOfPurgatory/Mission 1" })
                {
                    Assert.True(Host.Click(button), button);
                    Host.RunFrames(60);
                }
                // This click's result is not asserted; the RunUntil below checks the outcome
                // instead.
                Host.Click("ContinueButton");
                // The mission counts as started once the in-game GUI exists and the state machine
                // waits for user input.
                Assert.True(Host.RunUntil(() => IngameGUIManager.Instance != null && StateManager.State == GameStates.UserInput, 2000));

                GameManager.Exit(false);

                Assert.True(Host.RunUntil(() => Host.CurrentScene == Scenes.MainMenu && MainMenuController.Instance != null, 2000));
                Assert.True(Menu.Settled(Menu.Screen<MainMenuScreen>()));
            }
            finally
            {
                Menu.Stop();
            }
        }
    }
}
