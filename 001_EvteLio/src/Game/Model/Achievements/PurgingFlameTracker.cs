/*
 * Completes when two rooms are cleansed within a single turn. The PurgingFlameData counter is
 * zeroed on TurnEnded and raised on RoomCleansed. Reaching exactly 2 sets currentValue to 2,
 * persists it and posts SODAchievement.
 */
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using System.Collections;
using System.Collections.Generic;
using System;
using EvteLio.SpaceHulk.Achievements;

namespace Game.Model.Achievements
{
    public class PurgingFlameTracker : AchievementTracker
    {
        public PurgingFlameTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.RoomCleansed, (int)AchievementActionMessages.TurnEnded });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement: a value of 2
            // against a target of 1 formats as 1 and 1.
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            // The data is fetched once before branching because both message types use the same
            // counter.
            PurgingFlameData data = SHModel.Instance.GetAchievementData<PurgingFlameData>(Achievement.Code);

            if (msg.Is(AchievementActionMessages.TurnEnded))
            {
                // Zeroing each turn stops cleansings from different turns from adding up: one room
                // on turn 3 and one on turn 4 never reach 2.
                data.CleansedRooms = 0;
            }
            else if (msg.Is(AchievementActionMessages.RoomCleansed))
            {
                data.CleansedRooms++;
                // The exact match fires once per turn; a third room in the same turn makes 3 and
                // skips this block.
                if (data.CleansedRooms == 2)
                {
                    currentValue = 2;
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
