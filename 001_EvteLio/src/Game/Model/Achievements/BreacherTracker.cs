/*
 * Counts close attacks made with the chain fist whose main target is a door. Each qualifying
 * attack adds one and saves the new value before the level is recomputed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;

namespace Game.Model.Achievements
{
	public class BreacherTracker : AchievementTracker
	{
		public BreacherTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			return new List<int>
			{
				0
			};
		}

		public override string GetCurrentScore()
		{
			int nextLevel = Math.Abs(GetNextLevel());
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			// The payload is read as a Hashtable whose "event" entry is an AttackEvent; each check
			// below returns NotReached as soon as one condition fails.
			Hashtable hashtable = (Hashtable)msg.MessageObject;
			AttackEvent attackEvent = hashtable["event"] as AttackEvent;
			if (!attackEvent.CloseAttack)
			{
				return AchievementLevel.NotReached;
			}
			if (attackEvent.Weapon == null || attackEvent.Weapon.Id != WeaponKitID.ChainFist.ToString())
			{
				return AchievementLevel.NotReached;
			}
			if (attackEvent.MainTarget == null || !attackEvent.MainTarget.IsDoor())
			{
				return AchievementLevel.NotReached;
			}
			// The counter is handed to AchievementsHelper and persisted before
			// CalculateCurrentLevel runs.
			this.currentValue++;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			return base.CalculateCurrentLevel();
		}
	}
}
