/// <summary>
/// Names the message queue that OverviewCameraHandler subscribes to for camera events.
/// </summary>
public class CameraEventQueues
{
	public static readonly string Default = "CameraEventQueueDefault";
}
