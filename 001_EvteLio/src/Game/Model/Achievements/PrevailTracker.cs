/*
 * Sets the counter to 1 when a close attack with an attacker and a weapon, aimed at a unit, kills
 * a Broodlord. The value is persisted before the level is recomputed. A later such kill sets it to
 * 1 again, so it acts as a one-off flag.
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
	public class PrevailTracker : AchievementTracker
	{
		public PrevailTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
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
			if (!attackEvent.CloseAttack)
			{
				return AchievementLevel.NotReached;
			}
			if (attackEvent.Attacker == null || attackEvent.Weapon == null)
			{
				return AchievementLevel.NotReached;
			}
			if (attackEvent.MainTarget == null || !attackEvent.MainTarget.IsUnit())
			{
				return AchievementLevel.NotReached;
			}
			// CheckUnitKilled is asked only about the Broodlord class; kills of any other class
			// return NotReached.
			if (!attackEvent.CheckUnitKilled(UnitClassID.Broodlord))
			{
				return AchievementLevel.NotReached;
			}
			this.currentValue = 1;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			return base.CalculateCurrentLevel();
		}
	}
}
