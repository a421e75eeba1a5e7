using System;
using System.Collections.Generic;
using Game.Model;

namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// A squad of marines from the level's Settings/Squads, owned by one player, with its deploy
	/// settings and the kills its units made.
	/// </summary>
	[Serializable]
	public class Squad
	{
		private int id;
		private string nameKey;
		private int playerId;
		private List<SHUnit> units = new List<SHUnit>();

		public Squad(int id, string nameKey, int playerId)
		{
			this.id = id;
			this.nameKey = nameKey;
			this.playerId = playerId;
			DeployObjectId = string.Empty;
		}

		public int Id
		{
			get { return id; }
		}

		public int PlayerId
		{
			get { return playerId; }
		}

		public string LocalizedName
		{
			get { return Localizer.GetText(nameKey); }
		}

		public List<SHUnit> Units
		{
			get { return units; }
		}

		public int Kills { get; set; }

		/// <summary>
		/// Object unit the squad brings to the board (its hasObjectId), empty for none.
		/// </summary>
		public string DeployObjectId { get; set; }

		public bool HalfTeamDeployMode { get; set; }

		public bool DelayedDeployMode { get; set; }

		public void AddUnit(SHUnit unit)
		{
			units.Add(unit);
		}

		public List<SHUnit> GetAliveUnits()
		{
			return units.FindAll(unit => !unit.IsDead());
		}

		public bool AreAllUnitsPlaced()
		{
			return units.TrueForAll(unit => !unit.IsFree());
		}
	}
}
