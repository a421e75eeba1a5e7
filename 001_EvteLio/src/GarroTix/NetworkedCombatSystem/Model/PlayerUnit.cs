using System;
using System.Xml;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// A unit type of Data/Units: class, name key, icon, the weapon kits in its two hands and its
	/// stats.
	/// </summary>
	public class PlayerUnit
	{
		public PlayerUnit(XmlNode node)
		{
			SHID = XmlHelper.GetAttribute<UnitSHID>(node, "id");
			ClassID = XmlHelper.GetAttribute<UnitClassID>(node, "class");
			NameKey = XmlHelper.GetAttribute<string>(node, "nameKey", string.Empty);
			Icon = XmlHelper.GetAttribute<string>(node, "icon", string.Empty);
			ShieldId = XmlHelper.GetAttribute<string>(node, "shieldId", string.Empty);
			WeaponKitId1 = XmlHelper.GetAttribute<string>(node, "weaponKit1", string.Empty);
			WeaponKitId2 = XmlHelper.GetAttribute<string>(node, "weaponKit2", string.Empty);
			Stats = new UnitStats(node.SelectSingleNode("Stats"));
		}

		public UnitSHID SHID { get; private set; }

		public UnitClassID ClassID { get; private set; }

		public string NameKey { get; private set; }

		public string Icon { get; private set; }

		public string ShieldId { get; private set; }

		public string WeaponKitId1 { get; private set; }

		public string WeaponKitId2 { get; private set; }

		public UnitStats Stats { get; private set; }

		public WeaponKit WeaponKit1
		{
			get { return GetWeaponKit(WeaponKitId1); }
		}

		public WeaponKit WeaponKit2
		{
			get { return GetWeaponKit(WeaponKitId2); }
		}

		/// <summary>
		/// Kit id in hand 0 (first kit) or 1 (second kit); any other hand has none.
		/// </summary>
		public string GetWeaponKitId(int handId)
		{
			if (handId == 0)
			{
				return WeaponKitId1;
			}
			if (handId == 1)
			{
				return WeaponKitId2;
			}
			return string.Empty;
		}

		/// <summary>
		/// An int stat, 0 when the unit type lacks it.
		/// </summary>
		public int GetBaseStatValue(string statName)
		{
			object value = Stats.GetValue(statName);
			return value is int ? (int)value : 0;
		}

		/// <summary>
		/// Nothing modifies unit stats, so this is the base value.
		/// </summary>
		public int GetModifiedStatValue(string statName)
		{
			return GetBaseStatValue(statName);
		}

		private static WeaponKit GetWeaponKit(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			return WeaponKitsLoader.Instance.GetWeaponKit(id);
		}
	}
}
