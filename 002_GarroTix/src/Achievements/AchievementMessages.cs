/*
 * Holds one message identifier, AchievementReached, which has the default value zero.
 */
namespace GarroTix.Achievements
{
    public enum AchievementMessages
    {
        AchievementReached
    }
}
