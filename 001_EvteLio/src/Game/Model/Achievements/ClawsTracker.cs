/*
 * Collects in ClawsData the ids of units involved in handing over the CAT kit, taking both the
 * giver and the receiver. Once three distinct ids are stored, it sets the counter to 3, persists
 * it and posts an SODAchievement message. With fewer ids it returns NotReached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Model.Achievements
{
	public class ClawsTracker : AchievementTracker
	{
		public ClawsTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			return new List<int>
			{
				4
			};
		}

		public override string GetCurrentScore()
		{
			int nextLevel = Math.Abs(GetNextLevel());
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			Hashtable hashtable = msg.MessageObject as Hashtable;
			SHKit shkit = hashtable["object"] as SHKit;
			if (shkit.Id != WeaponKitID.CAT.ToString())
			{
				return AchievementLevel.NotReached;
			}
			ClawsData achievementData = SHModel.Instance.GetAchievementData<ClawsData>(this.Achievement.Code);
			if (achievementData == null)
			{
				return AchievementLevel.NotReached;
			}
			SHUnit shunit = hashtable["fromUnit"] as SHUnit;
			SHUnit shunit2 = hashtable["toUnit"] as SHUnit;
			// The Contains checks keep the list free of duplicates, so passing the kit back and
			// forth between the same two units leaves the count at 2.
			if (!achievementData.CATRecepients.Contains(shunit.Id))
			{
				achievementData.CATRecepients.Add(shunit.Id);
			}
			if (!achievementData.CATRecepients.Contains(shunit2.Id))
			{
				achievementData.CATRecepients.Add(shunit2.Id);
			}
			// Every CAT message after the third id repeats the save and the SODAchievement send,
			// since the count stays at or above 3.
			if (achievementData.CATRecepients.Count >= 3)
			{
				this.currentValue = 3;
				AchievementsHelper.SetAchievementValue(this);
				PersistTrackerData();
				MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
				return base.CalculateCurrentLevel();
			}
			return AchievementLevel.NotReached;
		}
	}
}
