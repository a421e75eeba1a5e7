/*
 * Result event listing the units that appear on the board as ids, with flags for random placement
 * and instant appearance. The id list is saved by GetObjectData and restored by the serialization
 * constructor through SerializationHelper, both under the key "unitIds". SpawnUnits turns the ids
 * back into units from SHModel on each read, in the order of the list given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Deployed units appear on the board; RandomSpawn marks a unit teleported to a random deploy tile.
	/// </summary>
	[Serializable]
	public class TerminatorsSpawnEvent : BaseEvent, IResultEvent, ISerializable
	{
		[CustomSerialized]
		private List<int> unitIds = new List<int>();
		private bool randomSpawn;
		private bool instant;

		protected TerminatorsSpawnEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			unitIds = SerializationHelper.DeserializeList<int>(info, "unitIds");
		}

		public TerminatorsSpawnEvent(List<SHUnit> spawnUnits, bool randomSpawn, bool instant)
		{
			foreach (SHUnit unit in spawnUnits)
			{
				unitIds.Add(unit.Id);
			}
			this.randomSpawn = randomSpawn;
			this.instant = instant;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			SerializationHelper.SerializeList<int>(info, "unitIds", unitIds);
		}

		/// <summary>
		/// Builds a new list on every read, so changing the returned list leaves the stored ids
		/// alone; an empty spawn list gives an empty result.
		/// </summary>
		public List<SHUnit> SpawnUnits
		{
			get
			{
				List<SHUnit> units = new List<SHUnit>();
				foreach (int id in unitIds)
				{
					units.Add(SHModel.Instance.GetUnit(id));
				}
				return units;
			}
		}

		public bool RandomSpawn
		{
			get { return randomSpawn; }
		}

		public bool Instant
		{
			get { return instant; }
		}
	}
}
