/*
 * Every Send method packs its arguments into a new Hashtable under fixed string keys and gives it,
 * with a message type, to one private Send that posts on the broker. The class keeps no state of
 * its own, so the calls need no order. Progress reports go another way, straight to Unity's Social
 * API.
 */
using System.Collections;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace Game.Model.Achievements
{
    /// <summary>
    /// Sends what happens in a mission to the achievement trackers (AchievementQueues.Events), and
    /// reports a tracker's progress to the games service.
    /// </summary>
    public static class AchievementsHelper
    {
        /// <summary>
        /// Reports the tracker's progress, in percent, for its achievement code.
        /// </summary>
        public static void SetAchievementValue(AchievementTracker tracker)
        {
            // The tracker's fraction is scaled to the percent Social expects, so 0.25 is reported
            // as 25.0. The null callback means the outcome of the report is never checked here.
            Social.ReportProgress(tracker.Achievement.Code, tracker.GetPercentageComplete() * 100.0, null);
        }

        public static void SendAttackMessage(AttackEvent attackEvent)
        {
            // The string keys are all a receiver has to find the values by, so a renamed key means
            // a receiver looking up the old name gets null.
            Hashtable data = new Hashtable();
            data["event"] = attackEvent;
            Send(AchievementActionMessages.Attack, data);
        }

        public static void SendUnjamMessage(SHWeapon weapon)
        {
            Hashtable data = new Hashtable();
            data["weapon"] = weapon;
            Send(AchievementActionMessages.Unjam, data);
        }

        public static void SendPassObjectMessage(SHKit kit, SHUnit fromUnit, SHUnit toUnit)
        {
            Hashtable data = new Hashtable();
            data["object"] = kit;
            data["fromUnit"] = fromUnit;
            data["toUnit"] = toUnit;
            Send(AchievementActionMessages.PassObject, data);
        }

        public static void SendPickObjectMessage(SHUnit unit, SHUnitItem item)
        {
            Hashtable data = new Hashtable();
            data["unit"] = unit;
            data["object"] = item;
            Send(AchievementActionMessages.PickObject, data);
        }

        public static void SendMarineExitMessage(SHUnit unit)
        {
            Hashtable data = new Hashtable();
            data["unit"] = unit;
            Send(AchievementActionMessages.MarineExit, data);
        }

        public static void SendMarineAwokenMessage(SHUnit unit)
        {
            Hashtable data = new Hashtable();
            data["unit"] = unit;
            Send(AchievementActionMessages.MarineAwoken, data);
        }

        public static void SendRoomCleansedMessage(string room)
        {
            Hashtable data = new Hashtable();
            data["room"] = room;
            Send(AchievementActionMessages.RoomCleansed, data);
        }

        /// <summary>
        /// Messages with no payload still carry an empty Hashtable, never null, so data is always a
        /// table.
        /// </summary>
        public static void SendCPUsedMessage()
        {
            Send(AchievementActionMessages.CPUsed, new Hashtable());
        }

        public static void SendReinforcementMessage()
        {
            Send(AchievementActionMessages.Reinforcement, new Hashtable());
        }

        public static void SendTurnEndedMessage()
        {
            Send(AchievementActionMessages.TurnEnded, new Hashtable());
        }

        public static void SendCustomizeBannerMessage()
        {
            Send(AchievementActionMessages.CustomizeBanner, new Hashtable());
        }

        public static void SendMissionFinishedMessage()
        {
            // Finishing a mission posts two messages, in this order, so trackers listening for
            // either type are told.
            Send(AchievementActionMessages.MissionFinished, new Hashtable());
            Send(AchievementActionMessages.MissionFinishedAnyDifficulty, new Hashtable());
        }

        private static void Send(AchievementActionMessages type, Hashtable data)
        {
            // All messages share one queue and one target, AchievementManager.Instance; only the
            // type tells them apart.
            MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, type, data);
        }
    }
}
