/*
 * Completes on a marine exit when at least two units have exited by turn 10. The count is read
 * from SHModel rather than from the messages, and success sets a fixed value of 2, persists it and
 * posts SODAchievement.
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
    public class LightInTheDarkTracker : AchievementTracker
    {
        public LightInTheDarkTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.MarineExit });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement: a value of 2
            // against a target of 2 formats as 2 and 2.
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            // Reading the model's exit list means the check holds however many earlier exits were
            // missed or rejected.
            int exitUnitsCount = SHModel.Instance.GetExitUnits().Count;
            // Turn 10 still qualifies because the comparison is <=; a second exit arriving on turn
            // 11 returns NotReached.
            if (exitUnitsCount >= 2 && SHTurnController.Instance.CurrentTurn <= 10)
            {
                currentValue = 2;
                AchievementsHelper.SetAchievementValue(this);
                PersistTrackerData();
                MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
                return CalculateCurrentLevel();
            }

            return AchievementLevel.NotReached;
        }
    }
}
