/*
 * Rewards a won mission in which the chalice ends up with the unit that first picked it up.
 * PickObject messages record the first chalice picker's id in RelicBearerData. MissionFinished
 * compares that id with the unit holding the chalice at the end. An id of -1 means no bearer has
 * been recorded, and only the first pick is stored.
 */
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using System.Collections.Generic;
using System;
using System.Collections;
using EvteLio.SpaceHulk.Achievements;

namespace Game.Model.Achievements
{
    public class RelicBearerTracker : AchievementTracker
    {

        public RelicBearerTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { (int)AchievementActionMessages.PickObject, (int)AchievementActionMessages.MissionFinished });
        }

        public override string GetCurrentScore()
        {
            int lastValue = Math.Abs(GetNextLevel());
            // Progress is clamped to the magnitude of the next level's requirement: a value of 1
            // against a target of 1 formats as 1 and 1.
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            // The MissionFinished branch never reads msgData, so only PickObject depends on the
            // payload.
            Hashtable msgData = msg.MessageObject as Hashtable;
            if (msg.Is(AchievementActionMessages.PickObject))
            {
                // PickObject payloads carry the picking unit under "unit" and the item under
                // "object".
                SHUnit unit = msgData["unit"] as SHUnit;
                SHUnitItem pickedObject = msgData["object"] as SHUnitItem;

                // Item ids are compared as strings with the Chalice enum name; any other pickup is
                // ignored.
                if (pickedObject.Id != WeaponKitID.Chalice.ToString())
                {
                    return AchievementLevel.NotReached;
                }

                RelicBearerData data = SHModel.Instance.GetAchievementData<RelicBearerData>(Achievement.Code);
                if (data == null)
                {
                    return AchievementLevel.NotReached;
                }

                // Later pickups, even by another unit, leave the first id in place.
                if (data.FirstBearerUnitId == -1)
                {
                    data.FirstBearerUnitId = unit.Id;
                }
            }
            else if (msg.Is(AchievementActionMessages.MissionFinished))
            {
                // These win checks run before the bearer lookup, so a lost or unfinished mission
                // never reaches the comparison.
                if (Combat.State != CombatState.Finished)
                {//combat not finished
                    return AchievementLevel.NotReached;
                }

                if (Combat.PlayerManager.GetWinner().Faction != UnitFaction.Faction1)
                {//won't win for bugs
                    return AchievementLevel.NotReached;
                }

                // The final holder is found by searching the model for the Chalice item, not from
                // earlier messages.
                SHUnit bearer = SHModel.Instance.FindUnitWithItem(WeaponKitID.Chalice);
                if (bearer == null)
                {//noone was found with a chalice
                    return AchievementLevel.NotReached;
                }

                RelicBearerData data = SHModel.Instance.GetAchievementData<RelicBearerData>(Achievement.Code);
                if (data == null)
                {
                    return AchievementLevel.NotReached;
                }

                // If unit 4 picks the chalice up first and unit 7 later picks it up and holds it
                // at the end, 7 does not equal 4 and nothing is awarded.
                if (bearer.Id == data.FirstBearerUnitId)
                {
                    currentValue = 1;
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
