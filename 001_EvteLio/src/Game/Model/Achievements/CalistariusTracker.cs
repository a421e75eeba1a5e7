/*
 * Sets the counter to 1 when combat has finished with Faction1 as winner and the Librarian unit is
 * alive or has left the map. It then persists the value and posts an SODAchievement message to the
 * achievement event queue. Repeated wins keep the value at 1 rather than growing it.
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
	public class CalistariusTracker : AchievementTracker
	{
		public CalistariusTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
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
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			if (Combat.State != CombatState.Finished)
			{
				return AchievementLevel.NotReached;
			}
			if (Combat.PlayerManager.GetWinner().Faction != UnitFaction.Faction1)
			{
				return AchievementLevel.NotReached;
			}
			SHUnit unitByClass = SHModel.Instance.GetUnitByClass(UnitClassID.Librarian);
			// A dead Librarian still counts if it has ExitedMap; only a Librarian that is both
			// dead and still on the map fails the check.
			if (unitByClass.IsDead() && !unitByClass.ExitedMap)
			{
				return AchievementLevel.NotReached;
			}
			this.currentValue = 1;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			MessageBroker.Instance.SendMessage(AchievementQueues.Events, AchievementManager.Instance, AchievementActionMessages.SODAchievement, new Hashtable());
			return base.CalculateCurrentLevel();
		}
	}
}
