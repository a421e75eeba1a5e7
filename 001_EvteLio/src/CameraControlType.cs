/// <summary> Describes the type of camera 
/// control - either panning, zooming or rotation. </summary>
public enum CameraControlType
{
	/// <summary>
	/// Rotation is last, so Pan, Zoom and Rotation map to 0, 1 and 2.
	/// </summary>
	Pan,
	Zoom,
    Rotation,
}
