/*
 * Adds one step of progress for every routed message of type 14. ForceUnlock sets the value to 12
 * outside the message path and announces the result itself.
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
    public class ForgedInBattleTracker : AchievementTracker
    {

        public ForgedInBattleTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { 14 });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement: a value of 15
            // against a target of 12 formats as 12 and 12.
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            // There is no filtering, so each routed message adds one; the value is then pushed,
            // persisted and turned into a level.
            currentValue++;
            AchievementsHelper.SetAchievementValue(this);
            PersistTrackerData();
            return CalculateCurrentLevel();
        }

        //This tracker will be unlocked separately
        public void ForceUnlock()
        {
            // The value is stored through SetTrackerData rather than PersistTrackerData, and no
            // level is returned to a caller.
            currentValue = 12;
            AchievementsHelper.SetAchievementValue(this);
            SetTrackerData(currentValue);

            Hashtable ht = new Hashtable();
            // AchievementReached goes to the Results queue with this tracker as sender and the
            // achievement code under the "code" key.
            ht["code"] = Achievement.Code;
            GarroTix.Core.MessageBroker.Instance.SendMessage(AchievementQueues.Results, this, AchievementMessages.AchievementReached, ht);
        }
    }
}
