/*
 * ProcessMessage does not read the message or change currentValue; it only returns the level
 * computed from the existing counter.
 */
using System;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;

namespace Game.Model.Achievements
{
	public class InitiateTracker : AchievementTracker
	{
		public InitiateTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			return new List<int>
			{
				9
			};
		}

		public override string GetCurrentScore()
		{
			int nextLevel = Math.Abs(GetNextLevel());
			// Math.Abs makes the target non-negative; Math.Min then caps the value, so 6 against 5
			// shows as 5 and 5.
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			return base.CalculateCurrentLevel();
		}
	}
}
