/*
 * Drives a running mission's console through SHModel.ExecuteCommand. Known commands return true
 * and set their flag in model.Cheats or change Time.timeScale, and an unknown command returns
 * false.
 */
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using Xunit;

namespace Game.Tests.Platform
{
    public class CheatConsoleTests
    {
        [Fact]
        public void ConsoleCommandsRunOnTheRunningMission()
        {
            SHModel model = GameSetup.StartMission("MessengerOfPurgatory/Mission 1");
            try
            {
                Assert.True(model.ExecuteCommand("CloseWin_Enable"));
                Assert.True(model.Cheats.CloseWin);
                Assert.True(model.ExecuteCommand("jam_disable"));
                Assert.True(model.Cheats.NoJam);
                Assert.True(model.ExecuteCommand("timescale 0.5"));
                Assert.Equal(0.5f, Time.timeScale);
                Assert.False(model.ExecuteCommand("nosuchcommand"));

                Assert.True(model.ExecuteCommand("devilcommander"));
                Assert.True(model.Cheats.DevilCommander);
            }
            finally
            {
                // Time.timeScale is global engine state, so it goes back to 1 even when an
                // assertion fails, keeping later tests at normal speed.
                Time.timeScale = 1f;
            }
        }
    }
}
