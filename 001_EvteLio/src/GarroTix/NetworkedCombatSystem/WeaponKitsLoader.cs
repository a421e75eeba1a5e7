using System.Collections.Generic;
using System.Xml;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// The weapon kit catalogue, read once from Data/WeaponKits and keyed by kit id.
	/// </summary>
	public class WeaponKitsLoader
	{
		public const string ResourcePath = "Data/WeaponKits";

		private static WeaponKitsLoader instance;

		private Dictionary<string, WeaponKit> weaponKits = new Dictionary<string, WeaponKit>();

		private WeaponKitsLoader()
		{
			XmlDocument doc = Storage.LoadXmlResource(ResourcePath);
			foreach (XmlNode node in doc.SelectNodes("//WeaponKit"))
			{
				WeaponKit kit = new WeaponKit(node);
				weaponKits[kit.Id] = kit;
			}
		}

		public static WeaponKitsLoader Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new WeaponKitsLoader();
				}
				return instance;
			}
		}

		public Dictionary<string, WeaponKit> WeaponKits
		{
			get { return weaponKits; }
		}

		/// <summary>
		/// Null for an unknown id.
		/// </summary>
		public WeaponKit GetWeaponKit(string id)
		{
			WeaponKit kit;
			weaponKits.TryGetValue(id, out kit);
			return kit;
		}
	}
}
