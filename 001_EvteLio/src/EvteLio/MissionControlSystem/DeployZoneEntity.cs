/*
 * Marks tiles where squads may deploy, with a four-flag per-squad permission array, one-unit and
 * one-squad limits, and a list of unit IDs to auto-deploy. The query methods scan the zone's Tiles
 * or the global unit list to tell whether the zone is occupied, which squads are placed or pending
 * there, and which tile to hand out next. FromXml and ToXml map the flags to squad1 through squad4
 * attributes and the ID list to a comma-separated attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;

namespace EvteLio.MissionControlSystem
{
	[Serializable]
	public class DeployZoneEntity : ZoneEntity
	{
		public DeployZoneEntity(string id) : base(id)
		{
			// Every squad is allowed by default; FromXml replaces this array.
			ForSquad = new bool[4];
			for (int i = 0; i < ForSquad.Length; i++)
			{
				ForSquad[i] = true;
			}

			AutoDeployUnitIDs = new List<string>();
		}

		public bool[] ForSquad { get; set; }

		public bool OneUnitOnly { get; set; }

		public bool OneSquadOnly { get; set; }

		public List<string> AutoDeployUnitIDs { get; set; }

		private static string GetSquadName(int squadId)
		{
			// Converts a zero-based index to the attribute name, so 0 gives squad1.
			return "squad" + (squadId + 1);
		}

		public override string Description
		{
			get
			{
				return "DeployZones are a collection of tiles that denotes deploy zones for Space Marines.";
			}
		}

		public bool IsOneUnitOnlyOccupied()
		{
			if (OneUnitOnly && IsOccupied())
			{
				return true;
			}
			return false;
		}

		//icky O(n^2)
		public bool IsOccupied()
		{
			// A unit counts if it is not free and its SafeTile lies in the zone, or if it is
			// queued to deploy onto a zone tile.
			foreach (SHUnit unit in SHModel.Instance.Units)
			{
				if (!unit.IsFree() && Tiles.Contains(unit.SafeTile))
				{
					return true;
				}
				else if (unit.TileToDeploy != null && Tiles.Contains(unit.TileToDeploy))
				{
					return true;
				}
			}
			return false;
		}

		public bool HasOtherSquad(Squad squad)
		{
			foreach (SHTileModel tile in Tiles)
			{
				// A pending deployment counts even when its squad is null. A placed unit counts
				// only when its squad is set.
				if (tile.UnitToDeploy != null && tile.UnitToDeploy.Squad != squad)
				{
					return true;
				}
				else if (!tile.IsEmpty() && tile.Unit.Squad != null && tile.Unit.Squad != squad)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasThisSquad(Squad squad)
		{
			foreach (SHTileModel tile in Tiles)
			{
				if (tile.UnitToDeploy != null && tile.UnitToDeploy.Squad == squad)
				{
					return true;
				}
				else if (!tile.IsEmpty() && tile.Unit.Squad != null && tile.Unit.Squad == squad)
				{
					return true;
				}
			}
			return false;
		}

		public SHTileModel GetZoneTile()
		{
			// Returns the first tile with neither a unit nor a pending deployment. When no tile is
			// free, it falls back to Tiles[0] even though that tile is taken.
			foreach (SHTileModel tile in Tiles)
			{
				if (tile.IsEmpty() && tile.UnitToDeploy == null)
				{
					return tile;
				}
			}
			return Tiles[0];
		}

		public bool HasSquad(Squad squad)
		{
			// squad.Id indexes the four-element array directly, so it must be 0 to 3.
			return ForSquad[squad.Id];
		}

		public override void FromXml(XmlNode node)
		{
			base.FromXml(node);
			this.ForSquad = new bool[4];
			ForSquad[0] = XmlHelper.GetAttribute<bool>(node, GetSquadName(0));
			ForSquad[1] = XmlHelper.GetAttribute<bool>(node, GetSquadName(1));
			ForSquad[2] = XmlHelper.GetAttribute<bool>(node, GetSquadName(2));
			ForSquad[3] = XmlHelper.GetAttribute<bool>(node, GetSquadName(3));

			OneUnitOnly = XmlHelper.GetAttribute<bool>(node, "oneUnitOnly", false);
			OneSquadOnly = XmlHelper.GetAttribute<bool>(node, "oneSquadOnly", false);

			AutoDeployUnitIDs = new List<string>();
			string autoDeployUnitIDs = XmlHelper.GetAttribute<string>(node, "autoDeployUnitID", string.Empty);
			if (autoDeployUnitIDs != string.Empty)
			{
				// Empty entries and the placeholder None are dropped, so "u1,None,,u2," yields u1
				// and u2.
				string[] strs = autoDeployUnitIDs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string str in strs)
				{
					if (str == "None")
					{
						continue;
					}
					AutoDeployUnitIDs.Add(str);
				}
			}
		}

		public override XmlNode ToXml(XmlNode node, UnityEngine.Vector3 position)
		{
			base.ToXml(node, position);

			XmlHelper.SetAttribute(node, "type", "DeployZone");
			XmlHelper.SetAttribute(node, "squad1", ForSquad[0]);
			XmlHelper.SetAttribute(node, "squad2", ForSquad[1]);
			XmlHelper.SetAttribute(node, "squad3", ForSquad[2]);
			XmlHelper.SetAttribute(node, "squad4", ForSquad[3]);
			XmlHelper.SetAttribute(node, "oneUnitOnly", OneUnitOnly);
			XmlHelper.SetAttribute(node, "oneSquadOnly", OneSquadOnly);

			string autoDeployUnitIDs = string.Empty;
			foreach (string str in AutoDeployUnitIDs)
			{
				// Each ID is followed by a comma, so u1 and u2 give "u1,u2,". FromXml drops the
				// trailing empty entry when the zone is reloaded.
				autoDeployUnitIDs += str + ",";
			}
			XmlHelper.SetAttribute(node, "autoDeployUnitID", autoDeployUnitIDs);

			return node;
		}
	}
}
