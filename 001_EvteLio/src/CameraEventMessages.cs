/// <summary> Define messages exchanged 
/// between camera parts. </summary>
public enum CameraEventMessages
{
	/// <summary>
	/// No values are explicit, so inserting a member shifts every later message, including the
	/// Special group.
	/// </summary>
	Move,
	Reveal,
	Kill,
	Jam,
	ExitActionCam,
	PlaceUnit,
	// Special
	AutoPanStart,
	AutoPanStop,

	Flamer,
	KillClose,
	AssaultCannon,
	AssaultCannonOverwatch,
	VeryCloseKill,
	DiagonalKill,
	EnterStrategicCam,
}
