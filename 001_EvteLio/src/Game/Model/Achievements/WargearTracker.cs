/*
 * Adds one to its counter for each message whose "weapon" entry is the storm bolter; any other
 * weapon id returns NotReached. The new value is saved and persisted before the level is
 * recomputed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarroTix.Achievements;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;

namespace Game.Model.Achievements
{
	public class WargearTracker : AchievementTracker
	{
		public WargearTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			return new List<int>
			{
				1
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
			// The entry is cast directly to SHWeapon, so the payload must hold one under the
			// "weapon" key, or the cast throws.
			SHWeapon shweapon = (SHWeapon)hashtable["weapon"];
			if (shweapon.Id != WeaponKitID.StormBolter.ToString())
			{
				return AchievementLevel.NotReached;
			}
			this.currentValue++;
			AchievementsHelper.SetAchievementValue(this);
			PersistTrackerData();
			return base.CalculateCurrentLevel();
		}
	}
}
