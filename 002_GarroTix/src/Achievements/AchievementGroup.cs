/*
 * Numbered categories an achievement can belong to, starting at one.
 */
namespace GarroTix.Achievements
{
    public enum AchievementGroup
    {
        KillEnemyType = 1,
        KillWithWeapon = 2,
        CharacterKillTracker = 3,
        StoryPointReached = 4,
        Special = 5
    }
}
