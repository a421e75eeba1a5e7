/*
 * Adds one for each attack that kills a Broodlord. The Attack event is read from the message
 * payload and checked for an attacker, a weapon and a unit as main target. A kill then raises
 * currentValue, persists it and posts SODAchievement.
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
    public class SeverTheHeadTracker : AchievementTracker
    {
        public SeverTheHeadTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.Attack });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement: a value of 3
            // against a target of 2 formats as 2 and 2.
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            // The AttackEvent arrives in the message's Hashtable under "event".
            Hashtable eventData = (Hashtable)msg.MessageObject;
            AttackEvent eventObject = eventData["event"] as AttackEvent;

            // An attack lacking an attacker or a weapon cannot count.
            if (eventObject.Attacker == null || eventObject.Weapon == null)
            {
                return AchievementLevel.NotReached;
            }

            // Only attacks with a unit as main target are examined for kills.
            if (eventObject.MainTarget == null || !eventObject.MainTarget.IsUnit())
            {
                return AchievementLevel.NotReached;
            }

            // CheckUnitKilled decides whether this attack killed a unit of that class; each such
            // attack adds one, so repeated kills accumulate toward higher levels.
            if (eventObject.CheckUnitKilled(UnitClassID.Broodlord))
            {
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
