/*
 * Counts marine exits in StandTogetherData and completes at seven. If an exit happens while fewer
 * than four squads are active, the data is marked ExitedFast. Nothing in this code clears that
 * flag, so no later exit counted against the same data can complete the achievement.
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
    public class StandTogetherTracker : AchievementTracker
    {
        public StandTogetherTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.MarineExit });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement: a value of 7
            // against a target of 7 formats as 7 and 7.
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            StandTogetherData data = SHModel.Instance.GetAchievementData<StandTogetherData>(Achievement.Code);
            if (data == null)
            {
                return AchievementLevel.NotReached;
            }

            // Only MarineExit is routed here, so this check passes for every message this tracker
            // receives.
            if (msg.Is(AchievementActionMessages.MarineExit))
            {
                //escaped fast -> do not do any check for this combat
                if (SHModel.Instance.ActiveSquads.Count < 4)
                {
                    // With three active squads at one exit, every later exit skips counting
                    // regardless of the squad count at that time.
                    data.ExitedFast = true;
                }

                if (!data.ExitedFast)
                {
                    data.ExitedMarines++;
                    // At seven or more exits the value is fixed at 7; each further exit runs this
                    // block again and posts the event again.
                    if (data.ExitedMarines >= 7)
                    {
                        currentValue = 7;
                        AchievementsHelper.SetAchievementValue(this);
                        PersistTrackerData();
                        MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
                        return CalculateCurrentLevel();
                    }
                }
            }

            return AchievementLevel.NotReached;
        }
    }
}
