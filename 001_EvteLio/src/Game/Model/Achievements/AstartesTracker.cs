/*
 * Counts missions won without a certain flag being raised. A CPUsed message marks the stored
 * AstartesData for this achievement. A MissionFinished message adds one to the counter only when
 * combat is finished, Faction1 is the winner and that flag is still clear. The flag lives in
 * SHModel achievement data, so a CPUsed message has to arrive before the MissionFinished one to
 * block the count.
 */
using System;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace Game.Model.Achievements
{
	public class AstartesTracker : AchievementTracker
	{
		public AstartesTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			return new List<int>
			{
				3,
				9
			};
		}

		public override string GetCurrentScore()
		{
			int nextLevel = Math.Abs(GetNextLevel());
			// Caps the shown value at the target, so with currentValue 4 and a next level of 3,
			// both placeholders get 3.
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			if (msg.Is(AchievementActionMessages.CPUsed))
			{
				// If no AstartesData exists for this code, the flag is not recorded, and the
				// finish branch below also returns NotReached.
				AstartesData achievementData = SHModel.Instance.GetAchievementData<AstartesData>(this.Achievement.Code);
				if (achievementData != null)
				{
					achievementData.CPUsed = true;
				}
			}
			else
			{
				if (!msg.Is(AchievementActionMessages.MissionFinished))
				{
					return AchievementLevel.NotReached;
				}
				if (Combat.State != CombatState.Finished)
				{
					return AchievementLevel.NotReached;
				}
				if (Combat.PlayerManager.GetWinner().Faction != UnitFaction.Faction1)
				{
					return AchievementLevel.NotReached;
				}
				AstartesData achievementData2 = SHModel.Instance.GetAchievementData<AstartesData>(this.Achievement.Code);
				if (achievementData2 == null)
				{
					return AchievementLevel.NotReached;
				}
				if (achievementData2.CPUsed)
				{
					return AchievementLevel.NotReached;
				}
				this.currentValue++;
				AchievementsHelper.SetAchievementValue(this);
				PersistTrackerData();
				return base.CalculateCurrentLevel();
			}
			return AchievementLevel.NotReached;
		}
	}
}
