/*
 * Adds progress when SinOfDamnation missions are won on Hard and every mission entry holds three
 * stars. On message type 10 it checks difficulty, level prefix, finished combat and a Faction1
 * winner, returning NotReached at the first failure. It then raises the current mission's entry in
 * the Hard stats array to three and takes the minimum over all entries. currentValue rises only
 * when no entry falls short of three.
 */
using GarroTix.Achievements;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using System.Collections.Generic;
using System;

namespace Game.Model.Achievements
{
    public class EmperorAndSanguiniusTrackerGold : AchievementTracker
    {
        public EmperorAndSanguiniusTrackerGold(Dictionary<AchievementLevel, int> requirements, ITrackerData trackerData) : base(requirements, trackerData)
        {
        }

        public override List<int> GetProcessableMessageTypes()
        {
            return (new List<int>() { 10 });
        }

        public override string GetCurrentScore()
        {
            // Progress is clamped to the magnitude of the next level's requirement: a value of 4
            // against a target of 1 formats as 1 and 1.
            int lastValue = Math.Abs(GetNextLevel());
            return string.Format(Localizer.GetText(string.Empty), Math.Min(currentValue, lastValue), lastValue);
        }

        public override AchievementLevel ProcessMessage(Message msg)
        {
            if (SHModel.Instance.CurrentGameDifficulty != GameDifficulty.Hard)
            {
                return AchievementLevel.NotReached;
            }

            // The part before '/' must be "SinOfDamnation"; the part after it holds the label and
            // the mission number.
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

            // For "SinOfDamnation/Level 5", this gives "Level" and "5", so the mission number is 5
            // and the array index is 4.
            string[] shortLevelData = levelNameData[1].Split(' ');
            int requestedStars = 3;

            int missionNumber;
            Int32.TryParse(shortLevelData[1], out missionNumber);
            int[] sinOfDamnationStatistic = MissionsStats.Instance.SinOfDamnationMissionsHard;
            // The entry is only raised, never lowered; an entry already at 3 stays at 3.
            if (sinOfDamnationStatistic[missionNumber - 1] < requestedStars)
            {//better result
                sinOfDamnationStatistic[missionNumber - 1] = requestedStars;
            }
            // The loop keeps the minimum of 3 and every entry: entries {3, 2, 3} give 2, which
            // does not match, so no progress is added.
            int missionsCount = requestedStars;
            for (int i = 0; i < sinOfDamnationStatistic.Length; i++)
            {
                if (sinOfDamnationStatistic[i] < missionsCount)
                {
                    missionsCount = sinOfDamnationStatistic[i];
                }
            }

            // Every entry is at three stars; each later qualifying Hard win while this holds adds
            // one again.
            if (missionsCount == requestedStars)
            {
                currentValue++;
                AchievementsHelper.SetAchievementValue(this);
                PersistTrackerData();
            }
            // The level is recomputed on this path whether or not the value changed.
            return CalculateCurrentLevel();
        }
    }
}
