/// <summary> Defines weapon FX types </summary>
public enum FlameType
{
    /// <summary>
    /// Normal is 0 and is the default FX type. AcidMaw is 4.
    /// </summary>
    Normal,
    ZoneFlame,
    ZoneElectricity,
    NormalSalamaders,
	AcidMaw
}
