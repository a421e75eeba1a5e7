/*
 * Adds to its counter the margin by which a close attack with the power sword is won, as reported
 * by CheckCloseUnitAttackWinBy. A failed check returns NotReached without recomputing the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;

namespace Game.Model.Achievements
{
	public class RetributionTracker : AchievementTracker
	{
		public RetributionTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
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
			// Ranged attacks return at once, before the power sword check runs.
			if (!attackEvent.CloseAttack)
			{
				return AchievementLevel.NotReached;
			}
			int winBy;
			// winBy receives the size of the win from the check; a win by 0 adds nothing and nothing
			// is saved.
			if (attackEvent.CheckCloseUnitAttackWinBy(WeaponKitID.PowerSword.ToString(), out winBy))
			{
				if (winBy == 0)
				{
					return AchievementLevel.NotReached;
				}
				// For example, a counter of 5 and a win by 2 gives 7; the value is saved and
				// persisted before the level is recomputed below.
				this.currentValue += winBy;
				AchievementsHelper.SetAchievementValue(this);
				PersistTrackerData();
			}
			else
			{
				return AchievementLevel.NotReached;
			}
			return base.CalculateCurrentLevel();
		}
	}
}
