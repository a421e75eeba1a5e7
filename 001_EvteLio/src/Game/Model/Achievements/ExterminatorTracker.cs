/*
 * Tracks genestealer kills within one turn and completes the achievement when ten fall before that
 * turn ends. TurnEnded messages zero the KilledGSData counter. Attack messages check the event,
 * add the kills it reports, and at ten or more set currentValue to 10, persist it and post
 * SODAchievement. The counter lives in per-code data from SHModel, so the reset on TurnEnded is
 * what keeps the count to a single turn.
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
    public class ExterminatorTracker : AchievementTracker
    {
        public ExterminatorTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.Attack, (int)AchievementActionMessages.TurnEnded });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement, so a value of
            // 10 against a target of 10 formats as 10 and 10.
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            KilledGSData data = null;

            // The reset branch tolerates missing data and then falls through to NotReached.
            if (msg.Is(AchievementActionMessages.TurnEnded))
            {
                data = SHModel.Instance.GetAchievementData<KilledGSData>(Achievement.Code);
                if (data != null)
                {
                    data.KilledGenestealers = 0;
                }
            }
            else if (msg.Is(AchievementActionMessages.Attack))
            {
                // Attack payloads carry the AttackEvent in the Hashtable under the "event" key.
                Hashtable eventData = (Hashtable)msg.MessageObject;
                AttackEvent eventObject = eventData["event"] as AttackEvent;

                // Attacks with no attacker or no weapon add no kills.
                if (eventObject.Attacker == null || eventObject.Weapon == null)
                {
                    return AchievementLevel.NotReached;
                }

                // Only attacks whose main target is a unit are counted.
                if (eventObject.MainTarget == null || !eventObject.MainTarget.IsUnit())
                {
                    return AchievementLevel.NotReached;
                }

                data = SHModel.Instance.GetAchievementData<KilledGSData>(Achievement.Code);
                if (data == null)
                {
                    return AchievementLevel.NotReached;
                }

                // The kills of this attack are added to the turn total: 6 earlier plus 4 now gives
                // 10 and completes.
                data.KilledGenestealers += eventObject.GetKilledGenestealersCount();
                // Using >= lets a multi-kill go past ten and still complete: 8 + 3 = 11 sets the
                // value to 10.
                if (data.KilledGenestealers >= 10)
                {
                    currentValue = 10;
                    AchievementsHelper.SetAchievementValue(this);
                    PersistTrackerData();
                    MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
                    return CalculateCurrentLevel();
                }
            }

            return AchievementLevel.NotReached;
        }
    }
}
