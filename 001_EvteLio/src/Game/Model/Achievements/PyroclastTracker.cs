/*
 * Sets the counter to 6 when a single ranged heavy flamer attack by a Faction1 unit kills six or
 * more Genestealers. Smaller kill counts are not added up across attacks, so they leave progress
 * untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;

namespace Game.Model.Achievements
{
	public class PyroclastTracker : AchievementTracker
	{
		public PyroclastTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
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
			Hashtable hashtable = (Hashtable)msg.MessageObject;
			AttackEvent attackEvent = hashtable["event"] as AttackEvent;
			// Only ranged attacks are counted; a close attack returns at once.
			if (attackEvent.CloseAttack)
			{
				return AchievementLevel.NotReached;
			}
			if (attackEvent.Attacker == null || attackEvent.Attacker.Faction != UnitFaction.Faction1)
			{
				return AchievementLevel.NotReached;
			}
			if (attackEvent.Weapon == null || attackEvent.Weapon.Id != WeaponKitID.HeavyFlamer.ToString())
			{
				return AchievementLevel.NotReached;
			}
			int killedGenestealersCount = attackEvent.GetKilledGenestealersCount();
			if (killedGenestealersCount < 6)
			{
				return AchievementLevel.NotReached;
			}
			// The value is fixed at 6, not set to the kill count, so killing 8 in one attack still
			// stores 6.
			this.currentValue = 6;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			return base.CalculateCurrentLevel();
		}
	}
}
