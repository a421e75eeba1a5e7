/// <summary> Limited line of sight weapon FX interface </summary>
public interface ILOSWeaponFX
{
	/// <summary> Enables FX </summary>
	void ActivateField();

	/// <summary> Disables FX </summary>
	void DeactivateField();
}
