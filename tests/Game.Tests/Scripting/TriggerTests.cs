/*
 * Checks mission control triggers in Mission 3 through the counter entities its scripts keep.
 * Start-up triggers run by priority and survive a broken one. Action and turn triggers count
 * deploys and turns, a disabled trigger is skipped, and a winning trigger effect finishes combat
 * and stops further triggers.
 */
using System;
using System.Collections.Generic;
using EvteLio.MissionControlSystem;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using Xunit;

namespace Game.Tests.Scripting
{
    public class TriggerTests
    {
        [Fact]
        public void EachTriggerTypeFiresAtItsMomentInPriorityOrder()
        {
            List<string> errors = new List<string>();
            // The log sink collects errors only while the mission starts and is restored in
            // finally, so later tests keep the previous sink.
            Action<LogType, string> old = EngineLoop.LogSink;
            EngineLoop.LogSink = (type, message) => { if (type == LogType.Error) errors.Add(message); };
            SHModel model;
            try
            {
                model = ScriptedMission.Start();
            }
            finally
            {
                EngineLoop.LogSink = old;
            }

            // Priority 1 before 5; the disabled one never runs; the broken one is logged and the
            // rest still run.
            Assert.Equal(12, ScriptedMission.Value("Counters.Order"));
            // The broken trigger's error carries the ExecuteTrigger prefix, yet start-up still
            // completes.
            Assert.Contains(errors, e => e.StartsWith("ExecuteTrigger =>"));

            ScriptedMission.DeployAll(model);
            // Six matches the six actions DeployAll performs: five placements and the confirm.
            Assert.Equal(6, ScriptedMission.Value("Counters.Actions"));
            Assert.Equal(1, ScriptedMission.Value("Counters.MarineTurns"));
            Assert.Equal(0, ScriptedMission.Value("Counters.TyranidTurns"));

            Combat.ActionResolver.PerformAction(new NextTurnAction());
            Assert.Equal(1, ScriptedMission.Value("Counters.TyranidTurns"));
            Assert.Equal(0, ScriptedMission.Value("Counters.TurnsEnded"));

            // TurnsEnded stays 0 when the marines' turn passes and reaches 1 only when the Tyranid
            // turn passes back, and each next-turn action adds one action: 6 to 8.
            Combat.ActionResolver.PerformAction(new NextTurnAction());
            Assert.Equal(1, ScriptedMission.Value("Counters.TurnsEnded"));
            Assert.Equal(2, ScriptedMission.Value("Counters.MarineTurns"));
            Assert.Equal(8, ScriptedMission.Value("Counters.Actions"));
        }

        [Fact]
        public void ADisabledTriggerDoesNotFire()
        {
            SHModel model = ScriptedMission.Start();
            ScriptedMission.DeployAll(model);

            // While AfterAction is disabled the next-turn action leaves the count at 6; once
            // re-enabled, the next one adds 1.
            ScriptedMission.Entity("Level.AfterAction.Enabled").Value = 0;
            Combat.ActionResolver.PerformAction(new NextTurnAction());
            Assert.Equal(6, ScriptedMission.Value("Counters.Actions"));

            ScriptedMission.Entity("Level.AfterAction.Enabled").Value = 1;
            Combat.ActionResolver.PerformAction(new NextTurnAction());
            Assert.Equal(7, ScriptedMission.Value("Counters.Actions"));
        }

        [Fact]
        public void ATriggerEffectWinsTheMissionAndTriggersStop()
        {
            SHModel model = ScriptedMission.Start();
            ScriptedMission.DeployAll(model);

            // With Var1 at 7, passing the turn leads a trigger effect to set the marines' win,
            // finishing combat with Faction1 as winner.
            ScriptedMission.Entity("Var1").Value = 7;
            Combat.ActionResolver.PerformAction(new NextTurnAction());

            Assert.Equal(MissionControlManager.GameWinStates.SpaceMarines, MissionControlManager.Instance.GameWinState);
            Assert.Equal(CombatState.Finished, Combat.State);
            Assert.Equal(UnitFaction.Faction1, Combat.PlayerManager.GetWinner().Faction);

            float actions = ScriptedMission.Value("Counters.Actions");
            // Firing OnAfterAction by hand after the win leaves the counter unchanged, showing
            // that triggers stop once the mission is won.
            MissionControlManager.Instance.ExecuteTrigger(TriggerType.OnAfterAction);
            Assert.Equal(actions, ScriptedMission.Value("Counters.Actions"));
        }
    }
}
