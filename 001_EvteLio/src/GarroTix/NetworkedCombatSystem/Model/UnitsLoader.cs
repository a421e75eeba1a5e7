/*
 * Builds the catalogue on the first access to Instance. The constructor parses every Unit element
 * of the resource into a PlayerUnit and keys it by its SHID.
 */
using System.Collections.Generic;
using System.Xml;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// The unit type catalogue, read once from Data/Units and keyed by unit id.
	/// </summary>
	public class UnitsLoader
	{
		public const string ResourcePath = "Data/Units";

		private static UnitsLoader instance;

		private Dictionary<UnitSHID, PlayerUnit> playerUnits = new Dictionary<UnitSHID, PlayerUnit>();

		private UnitsLoader()
		{
			XmlDocument doc = Storage.LoadXmlResource(ResourcePath);
			foreach (XmlNode node in doc.SelectNodes("//Unit"))
			{
				PlayerUnit unit = new PlayerUnit(node);
				// A later Unit with the same id replaces the earlier one instead of throwing.
				playerUnits[unit.SHID] = unit;
			}
		}

		public static UnitsLoader Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new UnitsLoader();
				}
				return instance;
			}
		}

		public Dictionary<UnitSHID, PlayerUnit> PlayerUnits
		{
			get { return playerUnits; }
		}
	}
}
