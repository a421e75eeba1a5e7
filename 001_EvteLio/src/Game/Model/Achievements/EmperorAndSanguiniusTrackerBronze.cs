/*
 * Adds progress when SinOfDamnation missions are won on Easy and every mission entry holds at
 * least one star. On message type 10 it checks difficulty, level prefix, finished combat and a
 * Faction1 winner in that order, and returns NotReached at the first failed check. It then raises
 * the current mission's entry in the Easy stats array to one and takes the minimum over all
 * entries. Only when no entry is below one does currentValue rise.
 */
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using System.Collections.Generic;
using System;

namespace Game.Model.Achievements
{
    public class EmperorAndSanguiniusTrackerBronze : AchievementTracker
    {
        public EmperorAndSanguiniusTrackerBronze(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { 10 });
        }

        public override string GetCurrentScore()
        {
            // Progress is clamped to the magnitude of the next level's requirement: a value of 3
            // against a target of 2 formats as 2 and 2.
            int lastValue = Math.Abs(GetNextLevel());
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            if (SHModel.Instance.CurrentGameDifficulty != GameDifficulty.Easy)
            {
                return AchievementLevel.NotReached;
            }

            // LevelName is split at '/': "SinOfDamnation/Level 3" gives "SinOfDamnation" and
            // "Level 3".
            string[] levelNameData = Combat.Model.LevelName.Split('/');
            if (levelNameData[0] != "SinOfDamnation")
            {//wrong mission
                return AchievementLevel.NotReached;
            }

            if (Combat.State != CombatState.Finished)
            {//combat not finished
                return AchievementLevel.NotReached;
            }

            if (Combat.PlayerManager.GetWinner().Faction != UnitFaction.Faction1)
            {//won't win for bugs
                return AchievementLevel.NotReached;
            }

            // The second space-separated token is the 1-based mission number, so "Level 3" yields
            // 3 and array index 2.
            string[] shortLevelData = levelNameData[1].Split(' ');
            int requestedStars = 1;
            
            int missionNumber;
            Int32.TryParse(shortLevelData[1], out missionNumber);
            int[] sinOfDamnationStatistic = MissionsStats.Instance.SinOfDamnationMissionsEasy;
            // The entry is only ever raised, so a mission already stored with more stars keeps its
            // higher value.
            if (sinOfDamnationStatistic[missionNumber - 1] < requestedStars)
            {//better result
                sinOfDamnationStatistic[missionNumber - 1] = requestedStars;
            }
            // Starting from requestedStars, the loop keeps the smallest value seen: with entries
            // {1, 0, 1} and a target of 1 it ends at 0, and nothing is added.
            int missionsCount = requestedStars;
            for (int i = 0; i < sinOfDamnationStatistic.Length; i++)
            {
                if (sinOfDamnationStatistic[i] < missionsCount)
                {
                    missionsCount = sinOfDamnationStatistic[i];
                }
            }

            // Equality means no entry is below one star; each later qualifying win while this
            // holds adds one more.
            if (missionsCount == requestedStars)
            {
                currentValue++;
                AchievementsHelper.SetAchievementValue(this);
                PersistTrackerData();
            }
            // Both paths reach this point, so the level is recomputed even when currentValue is
            // unchanged.
            return CalculateCurrentLevel();
        }
    }
}
