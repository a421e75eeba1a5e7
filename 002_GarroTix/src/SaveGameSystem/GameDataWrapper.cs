/*
 * Wraps the saved game payload in a GameData element with lastLoaded and lastSaved attributes.
 * Dates are written with the invariant culture. The payload comes from the save controller, either
 * New or Save.
 */
using System;
using System.Xml;
using GarroTix.Core;

namespace GarroTix.SaveGameSystem
{
	public class GameDataWrapper
	{
		public GameDataWrapper()
		{
		}

		public XmlElement ToXml(XmlDocument doc)
		{
			XmlElement gameDataElem = doc.CreateElement("GameData");
			gameDataElem.SetAttribute("lastLoaded", lastLoadedDate.ToString(
				System.Globalization.CultureInfo.InvariantCulture));
			gameDataElem.SetAttribute("lastSaved", lastSavedDate.ToString(
				System.Globalization.CultureInfo.InvariantCulture));
			return gameDataElem;
		}

		public XmlElement ToXml(XmlDocument doc, ISaveGameController controller, bool isCreate)
		{
			// Stamps the save time before the attributes are written. Assigning InnerXml parses
			// the controller's string as markup, so it must be a well-formed fragment.
			lastSavedDate = DateTime.Now;
			XmlElement gameDataElem = doc.CreateElement("GameData");
			gameDataElem.SetAttribute("lastLoaded", lastLoadedDate.ToString(
				System.Globalization.CultureInfo.InvariantCulture));
			gameDataElem.SetAttribute("lastSaved", lastSavedDate.ToString(
				System.Globalization.CultureInfo.InvariantCulture));

			if (isCreate)
			{
				data = controller.New();
				gameDataElem.InnerXml = data;
			}
			else
			{
				data = controller.Save();
				gameDataElem.InnerXml = data;
			}

			return gameDataElem;
		}

		public static GameDataWrapper FromXml(XmlElement xml)
		{
			GameDataWrapper gameData = new GameDataWrapper();
			// The load time is set to now; the lastLoaded attribute is not read. data keeps the
			// complete element markup, GameData tag included.
			gameData.lastLoadedDate = DateTime.Now;
			gameData.lastSavedDate = DataHelper.ParseDate(xml.Attributes["lastSaved"].InnerText);
			gameData.data = xml.OuterXml;
			return gameData;
		}

		public string Data
		{
			get { return data; }
		}

		private DateTime lastLoadedDate;
		private DateTime lastSavedDate;
		private string data;

	}
}
