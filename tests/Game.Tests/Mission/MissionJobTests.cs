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
        private static void Select(SHUnit unit)
        {
            MissionPlay.Perform(new SelectUnitAction(unit));
        }

        [Fact]
        public void MarinesPassAnItemActInAnActionZoneAndClimbALadder()
        {
            SHModel model = MissionPlay.StartPlaying();
            SHUnit carrier = model.GetUnitByUniqueId("u2");
            SHUnit librarian = model.GetUnitByUniqueId("u3");

            Select(carrier);
            SHKit sample = carrier.GetKit();
            MissionPlay.Perform(new PassObjectAction(carrier, librarian, sample));
            Assert.False(carrier.HasObject());
            Assert.Same(sample, librarian.GetKit());

            Select(librarian);
            MissionPlay.Perform(new SHMoveAction(librarian, model.GetTile(15), TurnType.None));
            int ap = librarian.AP;
            MissionPlay.Perform(new CustomAction(librarian));
            Assert.Equal(1f, ((IEntityValue)MissionControlManager.Instance.GetEntity("Var1")).Value);
            Assert.Equal(ap - 1, librarian.AP);

            MissionPlay.Perform(new SHMoveAction(librarian, model.GetTile(17), TurnType.None));
            MissionPlay.Perform(new SHMoveAction(librarian, model.GetTile(17).UpTile, TurnType.None));
            Assert.Equal(5, librarian.SafeTile.Id);
        }

        [Fact]
        public void TheSergeantActivatesTheServoSkullOnATileInSight()
        {
            SHModel model = MissionPlay.StartPlaying();
            SHUnit sergeant = model.GetUnitByUniqueId("u1");
            Select(sergeant);
            MissionPlay.Perform(new TurnUnitAction(sergeant, TurnType.Right));
            SHKit skull = sergeant.GetKit();
            SHTileModel target = (SHTileModel)skull.GetAvailableTiles()[0];

            MissionPlay.Perform(new ActivateItemAction(sergeant, target, skull));

            Assert.Contains(Combat.ActionResolver.ResultEvents, e => e is ServoSkullActivatedEvent);
            Assert.Same(skull, target.ObjectUnit.ServoSkullLogic);
        }

        [Fact]
        public void TheAIPlaysTheAliensTurnFromTheBlipStackToAnAttack()
        {
            SHModel model = MissionPlay.Start(MissionPlay.Level);
            MissionPlay.Deploy(model, 12, 13, 14);
            Assert.True(MissionPlay.AIHasTurn);
            MissionPlay.PlayAITurn();
            Assert.False(MissionPlay.AIHasTurn);
            Assert.Contains(model.Units.ToArray(), u => ((SHUnit)u).ClassID == UnitClassID.Blip && ((SHUnit)u).LurkPlace != null);

            bool onBoard = false, revealed = false, attacked = false;
            for (int turn = 0; turn < 8 && Combat.State == CombatState.Game && !attacked; turn++)
            {
                MissionPlay.Perform(new NextTurnAction());
                while (MissionPlay.AIHasTurn)
                {
                    AIDecisionHandler.Instance.Step();
                    foreach (IResultEvent e in Combat.ActionResolver.ResultEvents)
                    {
                        onBoard |= e is PoseUnitEvent;
                        attacked |= e is AttackEvent;
                    }
                    revealed |= model.Units.ToArray().Any(u => ((SHUnit)u).ClassID == UnitClassID.Genestealer && !((SHUnit)u).IsFree());
                }
            }
            Assert.Equal("True True True", onBoard + " " + revealed + " " + attacked);
        }

        [Fact]
        public void AWinByTheExitZoneCountsTheMissionAndUnlocksTheNext()
        {
            MissionsStats.Instance.SinOfDamnationMissionsEasy[0] = 0;
            SHModel model = MissionPlay.StartPlaying(GameDifficulty.Easy);
            SHUnit carrier = model.GetUnitByUniqueId("u2");

            Select(carrier);
            MissionPlay.Perform(new SHMoveAction(carrier, model.GetTile(1), TurnType.None));

            Assert.Equal(CombatState.Finished, Combat.State);
            Assert.Equal(UnitFaction.Faction1, Combat.PlayerManager.GetWinner().Faction);
            Assert.Equal(1, MissionsStats.Instance.SinOfDamnationMissionsEasy[0]);
            Assert.True(MissionController.Instance.IsUnlocked("SinOfDamnation/Mission 2"));
        }

        [Fact]
        public void TheAliensWinWhenTheMarinesAreGone()
        {
            MissionPlay.StartPlaying();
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
            Expression.Parse("SpaceMarines.u1.HasExited=1").Execute();
            Expression.Parse("SpaceMarines.u2.HasExited=1").Execute();
            SaveGameSystem.Instance.SaveUserData();

            XmlDocument saved = CryptoHelper.Instance.Load(new MemoryStream(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "save0.dat"))));
            Assert.Contains("LightInTheDarkTracker;2;", saved.SelectSingleNode("SaveSlots/Achievements").InnerText);
        }
    }
}
