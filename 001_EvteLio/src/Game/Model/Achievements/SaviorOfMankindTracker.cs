/*
 * Adds one each time a message arrives while every other achievement in the repository has reached
 * some level. This achievement's own entry is skipped by its code.
 */
using System;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;

namespace Game.Model.Achievements
{
	public class SaviorOfMankindTracker : AchievementTracker
	{
		public SaviorOfMankindTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			return new List<int>
			{
				11
			};
		}

		public override string GetCurrentScore()
		{
			int nextLevel = Math.Abs(GetNextLevel());
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			bool flag = true;
			// The loop does not break early; a single other achievement still at NotReached is
			// enough to return NotReached.
			foreach (Achievement achievement in AchievementRepository.Instance.Achievements.Values)
			{
				if (!(achievement.Code == "SAVIOROFMANKIND") && achievement.LevelReached == AchievementLevel.NotReached)
				{
					flag = false;
				}
			}
			if (!flag)
			{
				return AchievementLevel.NotReached;
			}
			// Each qualifying message adds another one, so repeated messages keep raising the
			// value.
			this.currentValue++;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			return base.CalculateCurrentLevel();
		}
	}
}
