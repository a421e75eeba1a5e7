/// <summary>
/// Lists the animation actions a unit can play. Each member has an explicit value from 0 to 37, so
/// its number stays fixed if members are reordered.
/// </summary>
public enum AnimationActions
{
   Idle = 0,
   Los_Idle = 1,
   Crawl_Idle = 2,
   Overwatch_Idle = 3,
   Guard_Idle = 4,

   Idle_To_Walk = 5,
   Idle_To_WalkBack = 6,
   StartOverwatch = 7,
   StopOverwatch = 8,
   StartGuard = 9,
   StopGuard = 10,

   Run = 11,
	
   Walk = 12,
   Crawl_Walk = 13,
   Walk_To_Idle = 14,
   WalkBack_To_Idle = 15,
   Walk_Back = 16,
   Walk_Back_Right = 17,
   Walk_Back_Left = 18,

   Attack = 19,
   Reload = 20,
   OverwatchAttack = 21,
   CloseAttack = 22,
   CloseAttackSpecial = 23,
   Dodge = 24,
   Psi = 25,

   Turn_Left = 26,
   Turn_Right = 27,
   Turn_180 = 28,
   Step_Left = 29,
   Step_Right = 30,

  /// <summary>
  /// Death and its variants take the last values, 31 to 37, with Hibernate placed among them at 32.
  /// </summary>
  Death = 31,
  Hibernate = 32,
  DeathBySB = 33,
  DeathByPS = 34,
  DeathByPF = 35,
  DeathByHF = 36,
  DeathByLC = 37
}
