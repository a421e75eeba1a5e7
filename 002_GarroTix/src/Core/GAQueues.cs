/*
 * Holds the broker queue name used for tracker messages.
 */
namespace GarroTix.Core
{
	public class GAQueues
	{
		public static readonly string Trackers = "TrackersMessages";
	}
}
