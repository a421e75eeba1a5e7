using System;
using System.Collections.Generic;
using System.Xml;
using Game.Model;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// A weapon or kit type of Data/WeaponKits: its names, its stats and the item class
	/// (SHWeapon, SHFlamerWeapon, SHKit, SHServoSkull) a unit carries of it.
	/// </summary>
	public class WeaponKit
	{
		private string nameKey;
		private Type itemType;
		private Dictionary<string, object> stats = new Dictionary<string, object>();

		public WeaponKit(XmlNode node)
		{
			Id = XmlHelper.GetAttribute<string>(node, "id");
			nameKey = XmlHelper.GetAttribute<string>(node, "nameKey", Id);
			ShortName = XmlHelper.GetAttribute<string>(node, "shortName", string.Empty);
			Icon = XmlHelper.GetAttribute<string>(node, "icon", Id);
			itemType = Type.GetType("GarroTix.NetworkedCombatSystem." + XmlHelper.GetAttribute<string>(node, "class"), true);
			UnitStats.ReadStats(node.SelectSingleNode("Stats"), stats);
		}

		public string Id { get; private set; }

		public string LocalizedName
		{
			get { return Localizer.GetText(nameKey); }
		}

		public string NameKey
		{
			get { return nameKey; }
		}

		public string ShortName { get; private set; }

		public string Icon { get; private set; }

		/// <summary>
		/// The stat as the catalogue gives it (int, bool or string), null when the kit lacks it.
		/// </summary>
		public object GetBaseValue(string statName)
		{
			object value;
			stats.TryGetValue(statName, out value);
			return value;
		}

		public SHUnitItem CreateItem()
		{
			return (SHUnitItem)Activator.CreateInstance(itemType, this);
		}
	}
}
