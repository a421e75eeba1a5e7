/*
 * Counts marine exits in the per-code DutyData held by SHModel and fills the achievement once
 * eight have left. Only MarineExit messages are routed here, as GetProcessableMessageTypes
 * declares. ProcessMessage raises the shared data counter on each exit, and GetCurrentScore
 * reports progress against the next level's requirement.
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
    public class DutyTracker : AchievementTracker
    {
        public DutyTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.MarineExit });
        }

        public override string GetCurrentScore()
        {
            // The magnitude of GetNextLevel is the target shown, and currentValue is clamped to
            // it: a value of 8 against a target of 5 formats as 5 and 5.
            int lastValue = Math.Abs(GetNextLevel());
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            DutyData data = SHModel.Instance.GetAchievementData<DutyData>(Achievement.Code);
            // With no data for this achievement code, the exit is ignored and nothing is counted.
            if (data == null)
            {
                return AchievementLevel.NotReached;
            }

            data.ExitedMarines++;
            // From the eighth exit on, each further exit runs this block again, setting the value
            // to 8 and posting the event again.
            if (data.ExitedMarines >= 8)
            {
                currentValue = 8;
                AchievementsHelper.SetAchievementValue(this);
                PersistTrackerData();
                MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
                return CalculateCurrentLevel();
            }

            return AchievementLevel.NotReached;
        }
    }
}
