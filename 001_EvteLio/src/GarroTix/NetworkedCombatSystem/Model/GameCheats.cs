namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// Debug switches set from the command console; all off in a new game.
	/// </summary>
	public class GameCheats
	{
		public bool AlwaysHit { get; set; }

		public bool CloseWin { get; set; }

		public bool NoJam { get; set; }

		public bool Malfunction { get; set; }

		public bool DevilCommander { get; set; }
	}
}
