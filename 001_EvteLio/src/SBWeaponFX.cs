/// <summary>
/// Storm bolter effects; its fire is the shared overwatch fire.
/// </summary>
public class SBWeaponFX : WeaponFX
{
}
