using Game.Model;
using System.Xml;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.MissionControlSystem;

namespace EvteLio.TXEditor
{
	/// <summary>
	/// Debriefing of a level: text keys and audio clips (under Audio/Briefings/) for a won and a
	/// lost mission. An empty key gives an empty text, so the panel keeps its own caption.
	/// </summary>
	public class DebriefingInfo
	{
		public string WonTextKey = string.Empty;
		public string LostTextKey = string.Empty;
		public string WonAudioPath = string.Empty;
		public string LostAudioPath = string.Empty;

		public string GetWonText()
		{
			return GetText(WonTextKey);
		}

		public string GetLostText()
		{
			return GetText(LostTextKey);
		}

		public string GetWonAudioPath()
		{
			return WonAudioPath;
		}

		public string GetLostAudioPath()
		{
			return LostAudioPath;
		}

		private static string GetText(string key)
		{
			if (key == string.Empty)
			{
				return string.Empty;
			}
			return Localizer.GetText(key);
		}

		public XmlNode ToXml(XmlDocument doc)
		{
			XmlNode node = doc.CreateElement("Debriefing");
			XmlHelper.SetAttribute(node, "wonText", WonTextKey);
			XmlHelper.SetAttribute(node, "lostText", LostTextKey);
			XmlHelper.SetAttribute(node, "wonAudio", WonAudioPath);
			XmlHelper.SetAttribute(node, "lostAudio", LostAudioPath);
			return node;
		}

		public void FromXml(XmlNode data)
		{
			WonTextKey = XmlHelper.GetAttribute<string>(data, "wonText", string.Empty);
			LostTextKey = XmlHelper.GetAttribute<string>(data, "lostText", string.Empty);
			WonAudioPath = XmlHelper.GetAttribute<string>(data, "wonAudio", string.Empty);
			LostAudioPath = XmlHelper.GetAttribute<string>(data, "lostAudio", string.Empty);
		}
	}
}
