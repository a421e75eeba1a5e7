/*
 * Names the two broker queues: achievement events come in on one, reached-achievement results go
 * out on the other.
 */
namespace GarroTix.Achievements
{
	public class AchievementQueues
	{
		public static readonly string Events = "AchievementEventMessages";
		public static readonly string Results = "AchievementResultMessages";
	}
}
