namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Names of the stats of a weapon kit in Data/WeaponKits. Counts are ints, switches bools.
	/// </summary>
	public static class WeaponKitStatsBase
	{
		/// <summary>
		/// Normal rolls against any door but a sealed one, Sealed rolls against sealed doors too,
		/// Always destroys a door without a roll.
		/// </summary>
		public enum DestroyDoorsMode
		{
			Normal,
			Sealed,
			Always
		}

		public const string APCost = "APCost";
		public const string Range = "Range";
		public const string Dice = "Dice";
		public const string AttackBonus = "AttackBonus";
		public const string Kill = "Kill";
		public const string SustainKill = "SustainKill";
		public const string Area = "Area";
		public const string Ammo = "Ammo";
		public const string Clips = "Clips";
		public const string ReloadCost = "ReloadCost";
		public const string MoveCombine = "MoveCombine";
		public const string Overwatch = "Overwatch";
		public const string Jam = "Jam";
		public const string DestroyDoors = "DestroyDoors";
		public const string Parry = "Parry";
		public const string MightyBlow = "MightyBlow";
		public const string Malfunction = "Malfunction";
		public const string PsiPoints = "PsiPoints";
		public const string Activate = "Activate";
		public const string CanDrop = "CanDrop";
		public const string UnitObjectItem = "UnitObjectItem";
	}
}
