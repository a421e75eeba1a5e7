/*
 * Ordered achievement levels: zero is not reached, and higher values rank higher.
 */
namespace GarroTix.Achievements
{
    public enum AchievementLevel
    {
        NotReached = 0,
        Reached = 1,
        Bronze = 2,
        Silver = 3,
        Gold = 4
    }
}
