/*
 * Lists no message types, and ProcessMessage only recomputes the level from the stored counter
 * without changing currentValue.
 */
using System;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;

namespace Game.Model.Achievements
{
	public class BigForceTracker : AchievementTracker
	{
		public BigForceTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			List<int> list = new List<int>();
			return list;
		}

		public override string GetCurrentScore()
		{
			int nextLevel = Math.Abs(GetNextLevel());
			// Math.Abs keeps the target non-negative; with currentValue 2 and a target of 10 the
			// text gets 2 and 10.
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			return base.CalculateCurrentLevel();
		}
	}
}
