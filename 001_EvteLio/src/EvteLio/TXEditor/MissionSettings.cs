using System.Collections.Generic;
using System.Xml;
using EvteLio.TXEditor.Units;

namespace EvteLio.TXEditor
{
	/// <summary>
	/// The squads and units of the edited level, read from and written to
	/// level/Settings/Squads/Squad/Unit. Squad attributes are kept as loaded; units are placed in
	/// squads by their SquadIndex and keep their file order.
	/// </summary>
	public class MissionSettings
	{
		private static MissionSettings instance;

		public static MissionSettings Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MissionSettings();
				}
				return instance;
			}
		}

		public Dictionary<string, Unit> UnitById = new Dictionary<string, Unit>();

		private List<XmlElement> squads = new List<XmlElement>();
		private List<Unit> units = new List<Unit>();

		private MissionSettings()
		{
		}

		public void Reset()
		{
			squads.Clear();
			units.Clear();
			UnitById.Clear();
		}

		/// <summary>
		/// Replaces the settings with the ones in the given Settings node. Units without a
		/// uniqueID get "_" plus their index over all squads, as the game gives them.
		/// </summary>
		public void FromXml(XmlNode data)
		{
			Reset();

			XmlNodeList squadNodes = data.SelectNodes("Squads/Squad");
			int autoId = 0;
			for (int i = 0; i < squadNodes.Count; i++)
			{
				squads.Add((XmlElement)squadNodes[i].CloneNode(false));

				foreach (XmlNode unitNode in squadNodes[i].SelectNodes("Unit"))
				{
					Unit unit = Unit.FromXml(unitNode, autoId);
					unit.SquadIndex = i;
					units.Add(unit);
					autoId++;
				}
			}
		}

		public XmlNode ToXml(XmlDocument doc)
		{
			XmlNode node = doc.CreateElement("Settings");
			XmlNode squadsNode = node.AppendChild(doc.CreateElement("Squads"));

			for (int i = 0; i < squads.Count; i++)
			{
				XmlNode squadNode = squadsNode.AppendChild(doc.ImportNode(squads[i], false));
				foreach (Unit unit in units)
				{
					if (unit.SquadIndex == i)
					{
						squadNode.AppendChild(unit.ToXml(doc));
					}
				}
			}

			return node;
		}
	}
}
