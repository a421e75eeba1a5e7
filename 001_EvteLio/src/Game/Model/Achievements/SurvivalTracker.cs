/*
 * On MissionFinished, adds one when Faction1 has won a finished combat with at least five of its
 * units alive, then persists the value and posts SODAchievement. The checks run from combat state
 * to winner to survivor count, and the first failure returns NotReached.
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
    public class SurvivalTracker : AchievementTracker
    {
        public SurvivalTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.MissionFinished });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement: a value of 4
            // against a target of 3 formats as 3 and 3.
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

            // The threshold is 5: four survivors give NotReached, while five or more qualify.
            if (SHModel.Instance.GetAliveGameUnits(UnitFaction.Faction1).Count < 5)
            {//not enough units left
                return AchievementLevel.NotReached;
            }

            // Each qualifying mission adds one rather than setting a fixed value, so progress
            // accumulates toward the level requirements.
            currentValue++;
            AchievementsHelper.SetAchievementValue(this);
            PersistTrackerData();
            MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
            return CalculateCurrentLevel();
        }
    }
}
