/*
 * Tracks close-attack Genestealer kills per Terminator within a turn, using RedThirstNewData from
 * SHModel. The counter is set to 3 once that data's CheckSpaceMarineKilled3Genestealers returns
 * true. A TurnEnded message clears the per-turn tallies, so kills from separate turns are never
 * combined. Attack messages credit kills to the Terminator that made the close attack, and any
 * other message returns NotReached.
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
	public class RedThirstTracker : AchievementTracker
	{
		public RedThirstTracker(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
		{
		}

		public override List<int> GetProcessableMessageTypes()
		{
			return new List<int>
			{
				0,
				2
			};
		}

		public override string GetCurrentScore()
		{
			int nextLevel = Math.Abs(GetNextLevel());
			return string.Format(Localizer.GetText(""), Math.Min(this.currentValue, nextLevel), nextLevel);
		}

		public override AchievementLevel ProcessMessage(Message msg)
		{
			RedThirstNewData redThirstNewData = null;
			if (msg.Is(AchievementActionMessages.TurnEnded))
			{
				redThirstNewData = SHModel.Instance.GetAchievementData<RedThirstNewData>(this.Achievement.Code);
				if (redThirstNewData != null)
				{
					// The tallies are cleared at the turn's end, ready for the next turn's
					// attacks; this branch itself always returns NotReached.
					redThirstNewData.ResetKilledCounts();
				}
			}
			else
			{
				if (!msg.Is(AchievementActionMessages.Attack))
				{
					return AchievementLevel.NotReached;
				}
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
				redThirstNewData = SHModel.Instance.GetAchievementData<RedThirstNewData>(this.Achievement.Code);
				if (redThirstNewData == null)
				{
					return AchievementLevel.NotReached;
				}
				int killedGenestealersCount = attackEvent.GetKilledGenestealersCount();
				if (killedGenestealersCount > 0)
				{
					// Kills are credited to the close-attack Terminator; when
					// GetCloseAttackTerminator returns null, the kills are not recorded at all.
					SHUnit closeAttackTerminator = attackEvent.GetCloseAttackTerminator();
					if (closeAttackTerminator == null)
					{
						return AchievementLevel.NotReached;
					}
					redThirstNewData.AddKilledGenestealers(closeAttackTerminator, killedGenestealersCount);
					// Checked after each credit; while it holds, every further killing attack in
					// the same turn saves 3 again.
					if (redThirstNewData.CheckSpaceMarineKilled3Genestealers())
					{
						this.currentValue = 3;
						AchievementsHelper.SetAchievementValue(this);
						PersistTrackerData();
						return base.CalculateCurrentLevel();
					}
				}
			}
			return AchievementLevel.NotReached;
		}
	}
}
