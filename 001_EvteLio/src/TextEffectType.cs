/// <summary>
/// Text animation effects with fixed values 0 to 7; NONE is 0.
/// </summary>
public enum TextEffectType
{
    NONE = 0,
    APPEAR = 1,
    RANDOM = 2,
    RANDOMTYPELOOP = 3,
    COUNTUP = 4,
    COUNTDOWN = 5,
    COUNTUPFROM = 6,
    CAPITALAPPEAR = 7
}
