/*
 * Adds one per received message until GetPercentageComplete reports 1 or more. After that,
 * messages only recompute the level.
 */
using System;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Model.Achievements
{
	public class EmperorsFinestTracker : AchievementTracker
	{
		public EmperorsFinestTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			return new List<int>
			{
				15
			};
		}

		public override string GetCurrentScore()
		{
			int nextLevel = Math.Abs(GetNextLevel());
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			// Stops the counter at completion: once the percentage is 1.0 or higher, no increment
			// and no save happen, and the value stays where it is.
			if (this.GetPercentageComplete() >= 1f)
			{
				return base.CalculateCurrentLevel();
			}
			this.currentValue++;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			return base.CalculateCurrentLevel();
		}
	}
}
