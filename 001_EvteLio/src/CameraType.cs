/// <summary> 
/// Defines available types of Camera. 
/// </summary>
public enum CameraType
{
	/// <summary>
	/// OVERVIEW is 0 and is therefore the default camera type for an uninitialised field.
	/// </summary>
	OVERVIEW,
	ACTION,
	STRATEGIC,
	POV
}
