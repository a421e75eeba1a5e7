/*
 * Three numbered kinds of achievement, starting at one: OnOff, MultiLevel, Progression.
 */
namespace GarroTix.Achievements
{
    public enum AchievementType
    {
        OnOff = 1,
        MultiLevel = 2,
        Progression = 3
    }
}
