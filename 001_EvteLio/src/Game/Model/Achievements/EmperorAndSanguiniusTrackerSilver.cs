/*
 * Adds progress when SinOfDamnation missions are won on Normal and every mission entry holds at
 * least two stars. On message type 10 it checks difficulty, level prefix, finished combat and a
 * Faction1 winner, returning NotReached at the first failure. It then raises this mission's entry
 * in the Normal stats array to two and takes the minimum over all entries. currentValue rises only
 * when none is below two.
 */
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using System.Collections.Generic;
using System;

namespace Game.Model.Achievements
{
    public class EmperorAndSanguiniusTrackerSilver : AchievementTracker
    {
        public EmperorAndSanguiniusTrackerSilver(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { 10 });
        }

        public override string GetCurrentScore()
        {
            // Progress is clamped to the magnitude of the next level's requirement: a value of 5
            // against a target of 3 formats as 3 and 3.
            int lastValue = Math.Abs(GetNextLevel());
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            if (SHModel.Instance.CurrentGameDifficulty != GameDifficulty.Normal)
            {
                return AchievementLevel.NotReached;
            }

            // The level name must start with "SinOfDamnation" before the '/'; other missions stop
            // here.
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

            // The token after the first space is parsed as the 1-based mission number: "Level 2"
            // gives index 1.
            string[] shortLevelData = levelNameData[1].Split(' ');
            int requestedStars = 2;

            int missionNumber;
            Int32.TryParse(shortLevelData[1], out missionNumber);
            int[] sinOfDamnationStatistic = MissionsStats.Instance.SinOfDamnationMissionsNormal;
            // A mission stored with 3 stars keeps 3; one stored with 0 or 1 is raised to 2.
            if (sinOfDamnationStatistic[missionNumber - 1] < requestedStars)
            {//better result
                sinOfDamnationStatistic[missionNumber - 1] = requestedStars;
            }
            // The loop keeps the minimum of 2 and every entry: entries {2, 3, 1} end at 1, so
            // nothing is added.
            int missionsCount = requestedStars;
            for (int i = 0; i < sinOfDamnationStatistic.Length; i++)
            {
                if (sinOfDamnationStatistic[i] < missionsCount)
                {
                    missionsCount = sinOfDamnationStatistic[i];
                }
            }

            // When the minimum is 2, every entry has at least two stars, and each further
            // qualifying Normal win adds one again.
            if (missionsCount == requestedStars)
            {
                currentValue++;
                AchievementsHelper.SetAchievementValue(this);
                PersistTrackerData();
            }
            // The level is recomputed on both paths, even when currentValue was not increased.
            return CalculateCurrentLevel();
        }
    }
}
