/*
 * Sets the counter to 6 when a single psychic attack by a Faction1 unit kills six or more
 * Genestealers. Smaller kill counts are not added up across attacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;

namespace Game.Model.Achievements
{
	public class WarpTracker : AchievementTracker
	{
		public WarpTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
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
			// Only the Psychic special type counts; CloseAttack is not checked, so both close and
			// ranged psychic attacks qualify.
			if (attackEvent.SpecialType != AttackEvent.SpecialAttackType.Psychic)
			{
				return AchievementLevel.NotReached;
			}
			if (attackEvent.Attacker == null || attackEvent.Attacker.Faction != UnitFaction.Faction1)
			{
				return AchievementLevel.NotReached;
			}
			int killedGenestealersCount = attackEvent.GetKilledGenestealersCount();
			if (killedGenestealersCount < 6)
			{
				return AchievementLevel.NotReached;
			}
			// The value is fixed at 6 whatever the count, so a 9-kill attack also stores 6 before
			// it is saved and persisted.
			this.currentValue = 6;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			return base.CalculateCurrentLevel();
		}
	}
}
