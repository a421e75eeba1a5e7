using System.Xml;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Meta of a tile that places a level object there when the level loads, facing its direction.
	/// </summary>
	public abstract class LevelObjectSpawnMetadata : BaseTileMetadata
	{
		public UnitDirections Direction { get; set; }

		public override void FromXml(XmlElement element)
		{
			base.FromXml(element);
			Direction = XmlHelper.GetAttribute(element, "direction", UnitDirections.None);
		}

		public abstract LevelObject CreateLevelObject();
	}
}
