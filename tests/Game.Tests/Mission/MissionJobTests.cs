/*
 * Plays missions through the MissionPlay helpers and the combat model instead of HUD clicks,
 * stepping the AI decision handler by hand. Tests cover the aliens' first moves from blip to
 * attack, an alien win when the marines do nothing, and an achievement counted from exits and
 * written to the encrypted user save.
 */
using System.Linq;
using System.IO;
using System.Xml;
using EvteLio.MissionControlSystem;
using Game.AI;
using Game.Model.Actions;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using GarroTix.SaveGameSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.Mission
{
    public class MissionJobTests
    {
        [Fact]
        public void TheAIPlaysTheAliensTurnFromTheBlipStackToAnAttack()
        {
            SHModel model = MissionPlay.Start(MissionPlay.Level);
            // The marines are deployed on tiles 12, 13 and 14 before the AI's first turn.
            MissionPlay.Deploy(model, 12, 13, 14);
            Assert.True(MissionPlay.AIHasTurn);
            MissionPlay.PlayAITurn();
            Assert.False(MissionPlay.AIHasTurn);
            // After the AI's first turn, at least one blip must have a lurk place.
            Assert.Contains(model.Units.ToArray(), u => ((SHUnit)u).ClassID == UnitClassID.Blip && ((SHUnit)u).LurkPlace != null);

            bool onBoard = false, revealed = false, attacked = false;
            // Up to 8 turns are played, stopping early once combat leaves the Game state or an
            // attack is seen.
            for (int turn = 0; turn < 8 && Combat.State == CombatState.Game && !attacked; turn++)
            {
                MissionPlay.Perform(new NextTurnAction());
                while (MissionPlay.AIHasTurn)
                {
                    AIDecisionHandler.Instance.Step();
                    // Result events are scanned after every AI step. A PoseUnitEvent counts as
                    // reaching the board and an AttackEvent as an attack.
                    foreach (IResultEvent e in Combat.ActionResolver.ResultEvents)
                    {
                        onBoard |= e is PoseUnitEvent;
                        attacked |= e is AttackEvent;
                    }
                    // A genestealer counts as revealed once it is no longer free.
                    revealed |= model.Units.ToArray().Any(u => ((SHUnit)u).ClassID == UnitClassID.Genestealer && !((SHUnit)u).IsFree());
                }
            }
            // The three flags are joined into one string so a failure shows all of them at once.
            Assert.Equal("True True True", onBoard + " " + revealed + " " + attacked);
        }

        [Fact]
        public void TheAliensWinWhenTheMarinesAreGone()
        {
            MissionPlay.StartPlaying();
            // The marines take no actions, passing for up to 20 turns, which leaves the aliens
            // free to win.
            for (int turn = 0; turn < 20 && Combat.State == CombatState.Game; turn++)
            {
                MissionPlay.Perform(new NextTurnAction());
                MissionPlay.PlayAITurn();
            }

            Assert.Equal(CombatState.Finished, Combat.State);
            Assert.Equal(UnitFaction.Faction2, Combat.PlayerManager.GetWinner().Faction);
        }

        [Fact]
        public void AnAchievementIsReachedFromExitsAndKeptInTheUserSave()
        {
            SHModel model = MissionPlay.StartPlaying();
            // Two marines are marked as exited through the mission expression language.
            Expression.Parse("SpaceMarines.u1.HasExited=1").Execute();
            Expression.Parse("SpaceMarines.u2.HasExited=1").Execute();
            SaveGameSystem.Instance.SaveUserData();

            // The save is read back from save0.dat in the persistent data path and decrypted
            // through CryptoHelper.
            XmlDocument saved = CryptoHelper.Instance.Load(new MemoryStream(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "save0.dat"))));
            // The achievement's tracker entry must hold a count of 2, one for each exit.
            Assert.Contains("LightInTheDarkTracker;2;", saved.SelectSingleNode("SaveSlots/Achievements").InnerText);
        }
    }
}
