/*
 * Lists no message types, and ProcessMessage only recomputes the level, leaving currentValue
 * unchanged. The class also holds a per-unit kill tally, unitKills, which AddKills builds.
 */
using System;
using System.Collections.Generic;
using EvteLio.SpaceHulk.Achievements;
using GarroTix.Achievements;
using GarroTix.Core;

namespace Game.Model.Achievements
{
	public class PredatorTracker : AchievementTracker
	{
		public PredatorTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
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
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			return base.CalculateCurrentLevel();
		}

		/// <summary>
		/// Adds kills to the entry with a matching id and returns its new total, or appends a new
		/// entry and returns kills. The list is created on first use. For example, id 5 holding 2
		/// kills, given 3 more, returns 5.
		/// </summary>
		private int AddKills(int id, int kills)
		{
			if (this.unitKills == null)
			{
				this.unitKills = new List<UnitKillCount>();
			}
			foreach (UnitKillCount unitKillCount in this.unitKills)
			{
				if (unitKillCount.ID == id)
				{
					unitKillCount.Kills += kills;
					return unitKillCount.Kills;
				}
			}
			this.unitKills.Add(new UnitKillCount(id, kills));
			return kills;
		}

		private List<UnitKillCount> unitKills;
	}
}
