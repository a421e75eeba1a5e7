/*
 * Callback signature receiving an achievement with its current and new level.
 */
namespace GarroTix.Achievements
{
    public delegate void AchievementLevelReachedDelegate(Achievement achievement, AchievementLevel currentLevel, AchievementLevel newLevel);
}
