/*
 * On MissionFinished, adds one when Faction1 has won a finished combat with at least nine of its
 * units still alive, then persists the value and posts SODAchievement. The checks run from combat
 * state to winner to survivor count, and the first failure returns NotReached.
 */
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using System.Collections.Generic;
using System;
using System.Collections;

namespace Game.Model.Achievements
{
    public class StandAgainstTracker : AchievementTracker
    {
        public StandAgainstTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.MissionFinished });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement: a value of 6
            // against a target of 5 formats as 5 and 5.
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            // A MissionFinished message alone is not enough; the combat state must also be
            // Finished.
            if (Combat.State != CombatState.Finished)
            {//combat not finished
                return AchievementLevel.NotReached;
            }

            if (Combat.PlayerManager.GetWinner().Faction != UnitFaction.Faction1)
            {//won't win for bugs
                return AchievementLevel.NotReached;
            }

            // The threshold is 9: eight survivors give NotReached, while nine or more qualify.
            if (SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction1).Count < 9)
            {//not enough units left
                return AchievementLevel.NotReached;
            }

            // The value is incremented rather than set, so each qualifying mission adds one toward
            // the level requirements.
            currentValue++;
            AchievementsHelper.SetAchievementValue(this);
            PersistTrackerData();
            MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
            return CalculateCurrentLevel();
        }
    }
}
