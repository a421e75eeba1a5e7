/*
 * Keeps a running total of Genestealers killed, counting attacks with a weapon, or psychic
 * attacks, whose main target is a unit. Each attack that kills at least one saves and persists the
 * new total before the level is recomputed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;

namespace Game.Model.Achievements
{
	public class OnlyWarTracker : AchievementTracker
	{
		public OnlyWarTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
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
			// An attack passes if it has an attacker and either a weapon or the Psychic special
			// type; a weaponless attack that is not psychic is dropped.
			if (attackEvent.Attacker == null || (attackEvent.Weapon == null && attackEvent.SpecialType != AttackEvent.SpecialAttackType.Psychic))
			{
				return AchievementLevel.NotReached;
			}
			if (attackEvent.MainTarget == null || !attackEvent.MainTarget.IsUnit())
			{
				return AchievementLevel.NotReached;
			}
			int killedGenestealersCount = attackEvent.GetKilledGenestealersCount();
			if (killedGenestealersCount <= 0)
			{
				return AchievementLevel.NotReached;
			}
			// The counter grows by the kill count, so 4 kills on a counter of 10 gives 14.
			this.currentValue += killedGenestealersCount;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			return base.CalculateCurrentLevel();
		}
	}
}
