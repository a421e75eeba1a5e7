using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Tile data of the board: fire on the tile, the object unit lying on it and the unit chosen
	/// to deploy there.
	/// </summary>
	[Serializable]
	public class SHTileData : TileData, ISerializable
	{
		protected bool flamed;
		protected FlameType flameType = FlameType.Normal;
		protected SHUnit objectUnit;
		protected SHUnit unitToDeploy;

		protected SHTileData(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public SHTileData(int id)
			: base(id)
		{
		}

		public override bool IsDefault()
		{
			return base.IsDefault() && !flamed && flameType == FlameType.Normal && objectUnit == null && unitToDeploy == null;
		}

		public bool Flamed
		{
			get { return flamed; }
			set { flamed = value; }
		}

		public FlameType FlameType
		{
			get { return flameType; }
			set { flameType = value; }
		}

		public SHUnit ObjectUnit
		{
			get { return objectUnit; }
			set { objectUnit = value; }
		}

		public SHUnit UnitToDeploy
		{
			get { return unitToDeploy; }
			set { unitToDeploy = value; }
		}
	}
}
