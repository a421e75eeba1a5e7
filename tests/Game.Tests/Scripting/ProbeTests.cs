using System;
using System.Linq;
using EvteLio.MissionControlSystem;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests.Scripting
{
    public class ProbeTests
    {
        private readonly ITestOutputHelper o;
        public ProbeTests(ITestOutputHelper o) { this.o = o; }

        float V(string p) { return ((IEntityValue)MissionControlManager.Instance.GetEntity(p)).Value; }
        void P(SHModel m, string tag)
        {
            o.WriteLine(tag + ": phase=" + m.Phase + " player=" + Combat.TurnController.GetCurrentPlayer().Id + " turn=" + V("TurnCount") + " state=" + Combat.State
                + " order=" + V("Counters.Order") + " mt=" + V("Counters.MarineTurns") + " tt=" + V("Counters.TyranidTurns") + " te=" + V("Counters.TurnsEnded") + " act=" + V("Counters.Actions"));
        }

        [Fact]
        public void Probe()
        {
            var old = EngineLoop.LogSink;
            EngineLoop.LogSink = (t, m) => { if (t != LogType.Log) o.WriteLine("[" + t + "] " + m); };
            try
            {
                                SHModel model = ScriptedMission.Start();
                P(model, "start");
                
                foreach (Squad sq in model.Squads)
                    o.WriteLine("squad " + sq.Id + ": " + string.Join(",", model.GetMarineSpawnPoints(sq).Select(t => t.Id)));
                int[] tiles = { 56, 57, 62, 63 };
                int i = 0;
                foreach (SHUnit u in model.GetAliveGameUnits(UnitFaction.Faction1))
                {
                    Combat.ActionResolver.PerformAction(new PlaceUnitAction(u, model.GetTile(tiles[i++]), false));
                    P(model, "placed " + u.UniqueId);
                }
                Combat.ActionResolver.PerformAction(new PlaceUnitAction(true));
                P(model, "confirmed");
                for (int k = 0; k < 4; k++)
                {
                    Combat.ActionResolver.PerformAction(new NextTurnAction());
                    P(model, "next");
                }
            }
            finally { EngineLoop.LogSink = old; }
        }
    }
}
