namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// Names of the stats of a unit type in Data/Units.
	/// </summary>
	public static class UnitStatsBase
	{
		public const string MoveAP = "MoveAP";
		public const string PsiPoints = "PsiPoints";
		public const string BlockMovement = "BlockMovement";
		public const string ObjectUnit = "ObjectUnit";
		public const string ObjectId = "ObjectId";
		public const string Interact = "Interact";
	}
}
