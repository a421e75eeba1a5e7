using System.Xml;
using GarroTix.Core;

namespace EvteLio.TXEditor
{
	/// <summary>
	/// Texts of a level shown around the mission: the objectives list key and the debriefing.
	/// Stored in the level's Info node; a level without one gets empty values.
	/// </summary>
	public class SceneInfo
	{
		public string ObjectivesListKey = string.Empty;
		public DebriefingInfo Debriefing = new DebriefingInfo();

		public XmlNode ToXml(XmlDocument doc)
		{
			XmlNode node = doc.CreateElement("Info");
			XmlHelper.SetAttribute(node, "objectivesListKey", ObjectivesListKey);
			node.AppendChild(Debriefing.ToXml(doc));
			return node;
		}

		public void FromXml(XmlNode data)
		{
			ObjectivesListKey = string.Empty;
			Debriefing = new DebriefingInfo();
			if (data == null)
			{
				return;
			}

			ObjectivesListKey = XmlHelper.GetAttribute<string>(data, "objectivesListKey", string.Empty);
			XmlNode debriefingNode = data.SelectSingleNode("Debriefing");
			if (debriefingNode != null)
			{
				Debriefing.FromXml(debriefingNode);
			}
		}
	}
}
