/*
 * On message type 7, adds one whenever exactly seven Faction1 units are both alive and conscious,
 * then persists the value and posts SODAchievement.
 */
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Game.Model.Achievements
{
    public class UnbowedTracker : AchievementTracker
    {
        public UnbowedTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { 7 });
        }

        public override string GetCurrentScore()
        {
            // Progress is clamped to the magnitude of the next level's requirement: a value of 2
            // against a target of 1 formats as 1 and 1.
            int lastValue = Math.Abs(GetNextLevel());
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            // Only units that are alive and also conscious are counted, as returned by
            // GetAliveConsciousGameUnits.
            int aliveGameUnitsCount = SHModel.Instance.GetAliveConsciousGameUnits(UnitFaction.Faction1).Count;
            // This is an equality test: six or eight such units both give NotReached.
            if (aliveGameUnitsCount == 7)
            {
                // Each qualifying message adds one, so repeated messages with seven units keep
                // raising the value.
                currentValue++;
                AchievementsHelper.SetAchievementValue(this);
                PersistTrackerData();
                MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
                return CalculateCurrentLevel();
            }

            return AchievementLevel.NotReached;
        }
    }
}
